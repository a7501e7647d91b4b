/*
 * Static helpers that capture the screen into a square RenderTexture, copy between Texture2D and
 * RenderTexture, and blur a RenderTexture in place. The blur helpers lazily create their shader
 * and material once and reuse them across calls. Each texture they return is newly created and
 * left to the caller to release.
 */
using UnityEngine;


public class GraphicUtilities
{
    /// <summary>
    /// Reads the active render target at full screen size, then scales it into an argSize by
    /// argSize texture by blitting; the intermediate Texture2D is destroyed, the returned texture
    /// is not.
    /// </summary>
    static public RenderTexture CaptureScreenTexture(int argSize)
    {
        int width = UnityEngine.Screen.width;
        int height = UnityEngine.Screen.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Reads whatever render target is active at the moment of the call, so the result depends
        // on when in the frame this runs.
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();

        RenderTexture rt = new RenderTexture(argSize, argSize, 0, RenderTextureFormat.ARGB32);
        rt.autoGenerateMips = false;
        Graphics.Blit(texture, rt);

        Object.Destroy(texture);
        return rt;
    }

    /// <summary>
    /// 对游戏场景截屏
    /// </summary>
    /// <returns></returns>
    static public RenderTexture CaptureScreenTexture()
    {
        // Default capture size of 512 by 512.
        return CaptureScreenTexture(512);
    }

	/// <summary>
	/// Makes argRt active so ReadPixels reads from it, then leaves no render texture active.
	/// </summary>
	static public Texture2D ConvertToTexture2D(RenderTexture argRt)
	{

		Texture2D tex = new Texture2D (argRt.width, argRt.height, TextureFormat.RGB24, false);
		RenderTexture.active = argRt;
		tex.ReadPixels (new Rect(0, 0, argRt.width, argRt.height), 0, 0);
		tex.Apply ();
		RenderTexture.active = null;

		return tex;
	}

    static public RenderTexture ConvertToRenderTexture(Texture2D argTex)
    {
        RenderTexture rt = new RenderTexture(argTex.width, argTex.height, 0);
        Graphics.Blit(argTex, rt);
        return rt;
    }

    /// <summary>
    /// Cached across calls; created on the first BlurTexture call.
    /// </summary>
    static private Material _blurMat = null;
    static private Shader _blurShader;
    /// <summary>
    /// Blurs sourceTex in place by ping-ponging through a same-size temporary with shader passes 1
    /// and 2 once per iteration.
    /// </summary>
    static public void BlurTexture(ref RenderTexture sourceTex, float blurValue, int blurIterations)
    {
        if(_blurShader == null)
        {
            _blurShader = Shader.Find("Hidden/FastBlur");
        }
        if(_blurMat == null)
        {
            _blurMat = new Material(_blurShader);
        }
        RenderTexture tempRT = new RenderTexture(sourceTex.width, sourceTex.height, 0);
        for (int index = 0; index < blurIterations; index++)
        {
            float iterationOffs = (float)index;
            // Offset widens each iteration, e.g. blurValue 0.5 on index 2 gives (4, -4).
            _blurMat.SetVector("_Parameter", new Vector4(1 * 4 * blurValue + iterationOffs, -1 * 4 * blurValue - iterationOffs, 0, 0));
            Graphics.Blit(sourceTex, tempRT, _blurMat, 1);
            Graphics.Blit(tempRT, sourceTex, _blurMat, 2);
        }
		tempRT.Release ();
    }
    static private Material _radialBlurMat;
    static private Shader _radialBlurShader;

    /// <summary>
    /// One radial blur pass into a temporary texture, copied back into sourceTex.
    /// </summary>
    static public void RadialBlurTexture(ref RenderTexture sourceTex, float blurValue)
    {
        if (_radialBlurShader == null)
        {
            _radialBlurShader = Shader.Find("Hidden/RadialBlur");
        }
        if (_radialBlurMat == null)
        {
            _radialBlurMat = new Material(_radialBlurShader);
        }

        // Lerp clamps blurValue to 0..1, so 0.25 gives sample distance 0.25 and strength 2.
        _radialBlurMat.SetFloat("_SampleDist", Mathf.Lerp(0, 1.0f, blurValue));
        _radialBlurMat.SetFloat("_SampleStrength", Mathf.Lerp(0, 8.0f, blurValue));

        //防止边界像素采样 
        sourceTex.wrapMode = TextureWrapMode.Clamp;

        //仅用于存储，两个pass交换数据时用
        RenderTexture tempTex = RenderTexture.GetTemporary(sourceTex.width, sourceTex.height);
        Graphics.Blit(sourceTex, tempTex, _radialBlurMat);
        Graphics.Blit(tempTex, sourceTex);

        RenderTexture.ReleaseTemporary(tempTex);
    }
}
