/*
 * Exposes ModelControllerManager to Java on Android and iOS by implementing the Java interface
 * named in the base constructor; each method forwards to the manager and converts its ClipInfo
 * result with ToAndroidJavaObject. Java list arguments are first turned into string arrays by
 * TransformToCSstring. ModelControllerProxy implements the same interface, so Java can receive
 * either one through SetModelProxy.
 */
using UnityEngine;

public class ModelControllerManagerProxy : AndroidJavaProxy {

    private const string TAG = "ModelControllerManagerProxy";
    /// <summary>
    /// The manager that created this proxy in its Awake.
    /// </summary>
    private ModelControllerManager naniModel;

    internal ModelControllerManagerProxy(ModelControllerManager naniController)
        : base("com.tencent.aimda.unity.bridge.ModelControllerProxy")
    {
        this.naniModel = naniController;
    }

    public string GetModelId()
    {
        return naniModel.GetModelId();
    }

    public AndroidJavaObject AddAnimation(string animation, bool loop)
    {
        return naniModel.AddAnimation(animation, loop).ToAndroidJavaObject();
    }

    public AndroidJavaObject AddAnimationList(AndroidJavaObject animationList, bool loop)
    {
        return naniModel.AddAnimationList(TransformToCSstring(animationList), loop).ToAndroidJavaObject();
    }

    public AndroidJavaObject SetAnimation(string animation, bool loop)
    {
        return naniModel.SetAnimation(animation, loop).ToAndroidJavaObject();
    }

    public AndroidJavaObject SetAnimationList(AndroidJavaObject animationList, bool loop)
    {
        return naniModel.SetAnimationList(TransformToCSstring(animationList), loop).ToAndroidJavaObject();
    }

    public AndroidJavaObject GetCurrent()
    {
        return naniModel.GetCurrentClipInfo().ToAndroidJavaObject();
    }

    public AndroidJavaObject SetIdleAnimation(string name)
    {
        return naniModel.SetIdleAnimation(name).ToAndroidJavaObject();
    }

    public AndroidJavaObject ChangeIdleAnimation(string name, bool isLoop)
    {
        if (LogUtils.EnableLog)
        {
            LogUtils.d("ModelControllerManagerProxyChangeIdleAnimation: " + name);
        }
        return naniModel.ChangeIdleAnimation(name).ToAndroidJavaObject();
    }

    public bool IsIdle()
    {
        return naniModel.IsIdle();
    }

    public string[] TransformToCSstring(AndroidJavaObject ajo)
    {
        if (LogUtils.EnableLog)
        {
            LogUtils.d("ModelControllerManagerProxyTransformToCSstring: ajo" + ajo);
        }
        // Reads the Java list through its size() and get(int) methods; an empty list gives an
        // empty array. Each get is a separate call across JNI, so the cost grows with the list
        // length.
        int size = ajo.Call<int>("size");
        if (LogUtils.EnableLog)
        {
            LogUtils.d("ModelControllerManagerProxyTransformToCSstring: " + size);
        }
        // A negative size returns null rather than an array, and that null is what the manager
        // receives.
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
    public void ResetToIdle()
    {
        naniModel.ResetToIdle();
    }

}
