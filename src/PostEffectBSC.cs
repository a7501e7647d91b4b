/*
 * Brightness, saturation and contrast effect with an optional mask. Awake builds the material from
 * postShader when none is assigned. Update copies the inspector values into the material each
 * frame, and RenderImage applies it, or copies the frame unchanged when there is no material.
 */
using UnityEngine;

public class PostEffectBSC : PoseEffectBehaviour
{
    public Shader postShader;
    public Material postMaterial;

    [Header("遮罩图")]
    public Texture2D maskTex;

    [Header("遮罩")]
    [Range(0, 1)]
    public float maskMix;

    [Header("饱和度")]
    public float saturation;

    public Color grayColor = Color.white;

    [Header("对比度")]
    public float contrast = 1.0f;

    [Header("亮度")]
    public float brightness = 1.0f;

    public PostEffectBSC()
    {

    }

    public void Awake()
    {
        if (postMaterial == null && postShader != null)
        {
            postMaterial = new Material(postShader);
            // Keeps the runtime-created material out of the scene and hierarchy.
            postMaterial.hideFlags = HideFlags.HideAndDontSave;
        }
        // The mask is bound only here, so replacing maskTex after Awake does not reach the
        // material.
        if (postMaterial != null)
            postMaterial.SetTexture("_MaskTex", maskTex);
    }

    void Update()
    {
        if (postMaterial == null)
            return;
        postMaterial.SetFloat("_Contrast", contrast);
        postMaterial.SetFloat("_Brightness", brightness);
        postMaterial.SetFloat("_Saturation", saturation);
        postMaterial.SetColor("_GrayColor", grayColor);
        postMaterial.SetFloat("_MaskMix", maskMix);
    }

    /// <summary>
    /// post effect的render回调
    /// </summary>
    /// <param name="sourceTexture"></param>
    /// <param name="targetTexture"></param>
    public override void RenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
    {
        if (postMaterial == null)
            Graphics.Blit(sourceTexture, targetTexture);
        else
            Graphics.Blit(sourceTexture, targetTexture, postMaterial);
    }
}
