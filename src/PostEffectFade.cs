/*
 * Fades the camera image by moving a color offset between 0 and -1 over a given time. Update
 * advances the offset each frame and writes it to the material. Fade restarts from 0, while UnFade
 * continues back from wherever the offset currently is.
 */
using UnityEngine;

/*
 * 根据time产生黑屏效果
 */

[ExecuteInEditMode]
public class PostEffectFade : MonoBehaviour 
{
    private Shader postShader;
	private float offset;
	/// <summary>
	/// Units per second; zero until Fade or UnFade is called, so the offset stays at 0 before then.
	/// </summary>
	private float step;
	private Material postMaterial;
	private bool useFade = true;
	// Use this for initialization
	void Start () 
	{
		enabled = SystemInfo.supportsImageEffects;
        if(!enabled)
        {
            return;
        }

		postShader = Shader.Find("Post/Fade");

		postMaterial = new Material(postShader);
		postMaterial.hideFlags = HideFlags.HideAndDontSave;
	}

	void Update()
	{
		if(useFade)
		{
			// Example: Fade(2) gives step 0.5, reaching -1 after two seconds.
			offset -= step * Time.deltaTime;
			if(offset < -1f)
			{
				offset = -1f;
			}
		}
		else
		{
			offset += step * Time.deltaTime;
			if(offset > 0)
			{
				offset = 0f;
			}
		}

		postMaterial.SetFloat("_ColorOffset", offset);
	}

	void OnRenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
	{
		Graphics.Blit(sourceTexture, targetTexture, postMaterial);
	}

	public void Fade(float argTime)
	{
		useFade = true;
		offset = 0.0f;
		// argTime 0 gives an infinite step, so the offset is clamped to -1 on the next frame.
		step = 1.0f / argTime;
	}

	public void UnFade(float argTime)
	{
		useFade = false;
		step = 1.0f / argTime;
	}
}
