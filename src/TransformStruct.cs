/*
 * Holds a position, a scale and Euler rotation angles as three Vector3 values.
 */
using UnityEngine;

public class TransformStruct {
	public Vector3 pos;
	public Vector3 scale;
	public Vector3 eulerAngles;
}
