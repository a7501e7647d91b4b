/*
 * Startup MonoBehaviour that runs its work in Awake. It reads build flags from an Android Java
 * constants class into UniConfig, fits both canvases' scalers to the build type, and initialises
 * UASceneManager unless that has already happened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Init : MonoBehaviour
{
    private const String TAG = "xkp Unity Init ";

    public AndroidJavaObject mPelnetroBridge;


    [SerializeField]
    private Canvas m_bgCanvas;
    [SerializeField]
    private Canvas m_canvas;


    public Init()
    {
    }

    void Awake()
    {
        GL.Clear(true, true, Vector4.zero);
        LogUtils.d(TAG, "===Init===Awake======");
        try
        {
            // The flags are read through the Java bridge. Any exception, such as running outside
            // Android, is logged as a warning, UniConfig keeps its previous values, and the rest
            // of Awake still runs.
            AndroidJavaClass globalClz = new AndroidJavaClass("com.tencent.nbf.GlobalConstants");
            UniConfig.IsCar = globalClz.GetStatic<bool>("isBuildForCar");
            LogUtils.i(TAG, "===Init===Awake====== UniConfig.IsCar:" + UniConfig.IsCar);
            UniConfig.IsShowVoiceCard = globalClz.GetStatic<bool>("isShowVoiceCard");
            LogUtils.i(TAG, "===Init===Awake====== UniConfig.IsShowVoiceCard:" + UniConfig.IsShowVoiceCard);
        }
        catch (Exception e)
        {
            LogUtils.w(TAG, "reflect GlobalConstants exception! e:" + e.Message);
        }
        // A matchWidthOrHeight of 1 makes each CanvasScaler follow screen height in the car build;
        // 0 makes it follow width otherwise. A canvas that is not assigned is skipped.
        if (UniConfig.IsCar)
        {
            if (m_bgCanvas != null)
            {
                m_bgCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            }
            if (m_canvas != null)
            {
                m_canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
            }
        }
        else
        {
            if (m_bgCanvas != null)
            {
                m_bgCanvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            }
            if (m_canvas != null)
            {
                m_canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
            }
        }


        if (UniConfig.IsCar)
        {
            UniConfig.BOTID = 20004;
        }

        // HasInit prevents a second init when the scene manager was already initialised.
        if (!UASceneManager.HasInit)
        {
            UASceneManager.self.init();
                LogUtils.i(TAG, "init UASceneManager in Init.cs");
        }
    }
}
