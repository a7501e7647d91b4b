/*
 * Radial blur on the camera image, using the assigned material or one built from its shader in
 * Start. Strength 0..1 maps to a sample distance up to 0.5 and a sample strength up to 3.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostEffectRadiaBlur : MonoBehaviour
{
	public Material postMaterial;

	[Range(0, 1)]
	public float radiaBlurStrength;

	private const float sampleDistLimit = 0.5f;

	private const float sampleStrengthLimit = 3.0f;

	// Use this for initialization
	void Start ()
	{
		// Disables itself when image effects are unsupported or the shader cannot be found.
		if(!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}

		if(postMaterial == null)
		{
			var shader = Shader.Find("GameShader/Post/PostEffectRadiaBlur");
			if(shader == null)
			{
				enabled = false;
				return;
			}

			postMaterial = new Material(shader);
		}

	}

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		// Example: strength 0.5 gives distance 0.25 and sample strength 1.5.
		postMaterial.SetFloat("_SampleDist", Mathf.Lerp(0, sampleDistLimit, radiaBlurStrength));
		postMaterial.SetFloat("_SampleStrength", Mathf.Lerp(0, sampleStrengthLimit, radiaBlurStrength));
        Graphics.Blit(source, destination, postMaterial);
    }
}
