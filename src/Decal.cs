/*
 * Hands the inverse of this object's model-view matrix for the main camera to the decal material
 * every time the object is about to render.
 */
using UnityEngine;



public class Decal : MonoBehaviour
{
	public void OnWillRenderObject()
	{
		Matrix4x4 worldToDecal = Camera.main.worldToCameraMatrix * transform.localToWorldMatrix;
		GetComponent<Renderer> ().material.SetMatrix("_ModelViewInverse", worldToDecal.inverse);
	}
}
