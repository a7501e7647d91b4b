/*
 * ScriptableObject profile with overridable Init, Update and RenderImage hooks; the default
 * RenderImage copies the frame unchanged. PreDestroy is a delegate slot callers can subscribe to.
 */
using UnityEngine;

/// <summary>
/// 一般用作资源文件
/// </summary>
public class PostEffectBase : ScriptableObject
{
    public delegate void PostEffectDelegate();
    public PostEffectDelegate PreDestroy;

    public PostEffectBase()
    {

    }

    public virtual void Init()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void RenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
    {
        Graphics.Blit(sourceTexture, targetTexture);
    }
}
