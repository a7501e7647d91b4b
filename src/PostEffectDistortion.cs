/*
 * Full-screen distortion that draws every camera frame through a material built from the
 * "Post/Distortion" shader. The distortion texture is supplied at runtime through
 * SetDistortionTexture.
 */
using UnityEngine;


[ExecuteInEditMode]
public class PostEffectDistortion : MonoBehaviour
{

    private Shader postShader;

    private Texture2D distortionRT;

    private Material postMaterial;

    /// <summary>
    /// Needs Start to have built postMaterial first; called earlier, postMaterial is still null.
    /// </summary>
    public void SetDistortionTexture(Texture2D argTexture)
    {
        this.distortionRT = argTexture;
        postMaterial.SetTexture("_DistortionTex", this.distortionRT);
    }


    void Start()
    {
        // Disabled where image effects are unsupported, which also skips OnRenderImage.
        enabled = SystemInfo.supportsImageEffects;
        if (!enabled)
        {
            return;
        }

        postShader = Shader.Find("Post/Distortion");

        postMaterial = new Material(postShader);
        postMaterial.hideFlags = HideFlags.HideAndDontSave;
    }

    void OnRenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
    {
        Graphics.Blit(sourceTexture, targetTexture, postMaterial);
    }
}
