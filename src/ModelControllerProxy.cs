/*
 * Exposes a single ModelController to Java through the same Java interface as
 * ModelControllerManagerProxy, so UnityDirectorProxy.GetModelProxy can hand Java either kind.
 * Animation calls on the controller return an AnimationClip, which the same controller's
 * GetClipInfo converts before ToAndroidJavaObject sends it across.
 */
using UnityEngine;

public class ModelControllerProxy : AndroidJavaProxy{

	protected ModelController naniModel;

	internal ModelControllerProxy(ModelController naniController)
		: base("com.tencent.aimda.unity.bridge.ModelControllerProxy")
	{
		this.naniModel = naniController;
	}

	public string GetModelId()
	{
		// Reports the controller's own ModelId, unlike the manager proxy, which reports the fixed
		// UnityDirector.TAG_MODEL.
		return naniModel.ModelId;
	}

	public AndroidJavaObject AddAnimation(string animation, bool loop)
	{
		// No fallback to an empty ClipInfo is applied here, unlike
		// ModelControllerManager.toClipInfo; GetClipInfo receives whatever clip AddAnimation
		// returns.
		return naniModel.GetClipInfo(naniModel.AddAnimation(animation, loop)).ToAndroidJavaObject();
	}

	public AndroidJavaObject AddAnimationList(AndroidJavaObject animationList, bool loop)
	{
        return naniModel.GetClipInfo(naniModel.AddAnimationList(TransformToCSstring(animationList), loop)).ToAndroidJavaObject();
	}

	public AndroidJavaObject SetAnimation(string animation, bool loop)
	{
        return naniModel.GetClipInfo(naniModel.SetAnimation(animation, loop)).ToAndroidJavaObject();
	}

	public AndroidJavaObject SetAnimationList(AndroidJavaObject animationList, bool loop)
	{

        return naniModel.GetClipInfo(naniModel.SetAnimationList(TransformToCSstring(animationList), loop)).ToAndroidJavaObject();
	}

	public AndroidJavaObject GetCurrent()
	{
		return naniModel.GetCurrentClipInfo().ToAndroidJavaObject();
	}

	public AndroidJavaObject SetIdleAnimation(string name)
	{
        return naniModel.GetClipInfo(naniModel.SetIdleAnimation(name)).ToAndroidJavaObject();
	}

	public AndroidJavaObject ChangeIdleAnimation(string name, bool isLoop)
	{
        if (LogUtils.EnableLog)
        {
            LogUtils.d("ChangeIdleAnimation: " + name);
        }
        return naniModel.GetClipInfo(naniModel.ChangeIdleAnimation(name)).ToAndroidJavaObject();
	}

	public bool IsIdle()
	{
		return naniModel.IsIdle();
	}

	public void ResetToIdle()
	{
		if (LogUtils.EnableLog)
		{
			LogUtils.d("ResetToIdle");
		}
		naniModel.ResetToIdle();
	}

	public string[] TransformToCSstring(AndroidJavaObject ajo)
	{
        if (LogUtils.EnableLog)
        {
            LogUtils.d("TransformToCSstring: ajo" + ajo);
        }
		// Same conversion as ModelControllerManagerProxy.TransformToCSstring: size() first, then
		// get(i) for each index, and null for a negative size.
		int size = ajo.Call<int>("size");
        if (LogUtils.EnableLog)
        {
            LogUtils.d("TransformToCSstring: " + size);
        }
		if (size >= 0)
		{
			string[] csmsg = new string[size];
			for (int i = 0; i < csmsg.Length; i++)
			{
				csmsg[i] = ajo.Call<string>("get", new object[] { i }); 
			}
			return csmsg;
		}
		else
		{
			return null;
		}

	}
}
