/*
 * Camera-side relay that forwards OnRenderImage to the linked PoseEffectBehaviour. It copies the
 * frame through unchanged while that link is null. Update removes this component once the link is
 * gone.
 */
using UnityEngine;

/// <summary>
/// 后效管理
/// </summary>
[ExecuteInEditMode]
public class PostEffect : MonoBehaviour
{
	public PoseEffectBehaviour postEffect;

    void Awake()
    {
    }

    void Update()
    {
        if(postEffect == null)
            GameObject.Destroy(this);
    }

    /// <summary>
    /// post effect的render回调
    /// </summary>
    /// <param name="sourceTexture"></param>
    /// <param name="targetTexture"></param>
    void OnRenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
    {
		if(postEffect == null)
		{
			Graphics.Blit(sourceTexture, targetTexture);
			return;
		}

		postEffect.RenderImage (sourceTexture, targetTexture);
    }
}
