/*
 * Asset-backed profile that blits the frame through postMaterial, or copies it unchanged when none
 * is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PostEffectProfile/Default", fileName = "PostEffectProfile.Default.asset")]
public class PostEffectDefault : PostEffectBase
{
    public Material postMaterial;
    public PostEffectDefault()
    {

    }

    public override void RenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
    {
        if (postMaterial == null)
            Graphics.Blit(sourceTexture, targetTexture);
        else
            Graphics.Blit(sourceTexture, targetTexture, postMaterial);
    }
}
