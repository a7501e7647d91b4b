/*
 * Base for camera effects: on Start it adds a new PostEffect to the main camera and links it back
 * here. Subclasses override RenderImage to process the frame.
 */
using UnityEngine;

public class PoseEffectBehaviour : MonoBehaviour
{
    public PoseEffectBehaviour()
    {

    }

	void Start()
	{
		PostEffect pe = Camera.main.gameObject.AddComponent<PostEffect> ();
		pe.postEffect = this;
	}

	public virtual void RenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
	{
		Graphics.Blit(sourceTexture, targetTexture);
	}
}
