/*
 * Camera blur effect. Start builds the blur material and two work textures. Each frame the image
 * is copied into the first texture and blurred back and forth between both with passes 1 and 2.
 * The result is drawn to the target with one last blit through the material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostEffectBlur : MonoBehaviour 
{
	public float blurStrength = 1.0f;

	public int iterationCount = 4;
   
    private Shader postShader;

    public int defaultTexSize;

	private Material _blurMat;

    private RenderTexture tempTexture1;
    private RenderTexture tempTexture2;
    // Use this for initialization
    void Start () 
	{
		// Turns the component off where image effects are unsupported; then nothing else in Start
		// runs.
		enabled = SystemInfo.supportsImageEffects;
        if(!enabled)
        {
            return;
        }

		postShader = Shader.Find("Hidden/FastBlur");
	
		_blurMat = new Material(postShader);
		_blurMat.hideFlags = HideFlags.HideAndDontSave;

        // defaultTexSize 0 means screen size.
        SetTextureSize(this.defaultTexSize);
	}

    /// <summary>
    /// 设置后效纹理大小
    /// </summary>
    /// <param name="argSize"></param>
    public void SetTextureSize(int argSize)
    {
        if(tempTexture1 != null)
        {
            tempTexture1.Release();
        }
        if(tempTexture2 != null)
        {
            tempTexture2.Release();
        }

        int width = argSize;
        int height = argSize;
        //0代表纹理大小使用屏幕大小
        if(argSize == 0)
        {
            width = Screen.width;
            height = Screen.height;
        }

        tempTexture2 = new RenderTexture(width, height, 0);
        tempTexture1 = new RenderTexture(width, height, 0);
    }

	void OnRenderImage(RenderTexture sourceTexture, RenderTexture targetTexture)
	{
        // Copies the frame through when blurring would do nothing.
        if (iterationCount == 0 || blurStrength <= 0.001f)
        {
            Graphics.Blit(sourceTexture, targetTexture);
            return;
        }
        // Resamples the frame to the work-texture size, which may be below screen resolution.
        Graphics.Blit(sourceTexture, tempTexture1);

		for(int index = 0; index < iterationCount; index ++)
        {
            float iterationOffs = (float)index * 1.0f;
            // Sample offset grows with the iteration, e.g. blurStrength 1 on index 3 gives (7,
            // -7).
            _blurMat.SetVector("_Parameter", new Vector4(blurStrength * 4 + iterationOffs, -blurStrength * 4 - iterationOffs, 0, 0));

            Graphics.Blit(tempTexture1, tempTexture2, _blurMat, 1);

            Graphics.Blit(tempTexture2, tempTexture1, _blurMat, 2);
        }
        
		// Final blit passes no pass index.
		Graphics.Blit(tempTexture1, targetTexture, _blurMat);
	}
}
