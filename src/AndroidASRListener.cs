/*
 * Forwards ASR and TTS callbacks to a Java-side listener manager on Android. A lazily created
 * singleton fetches the Java singleton once; on any other platform the Java client stays null and
 * every callback does nothing. Each callback is wrapped in Loom.MakeSureRunInMainThread, so the
 * Java call is made on Unity's main thread whichever thread raised it. Responses cross to Java as
 * Jce-encoded byte arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using jce;
using ASR;

public class AndroidASRListener : ASRListener
{
    private const string TAG = "AndroidASRListener";
    private AndroidJavaObject _javaClient;

    private static AndroidASRListener _instance = null;
    private static readonly object _syslock = new object();

    private AndroidASRListener()
    {
        Init();
    }

    /// <summary>
    /// Double-checked locking: the unlocked null test skips the lock once the instance exists, and
    /// the second test inside the lock stops two threads from both constructing it.
    /// </summary>
    public static AndroidASRListener GetInstance()
    {
        if (_instance == null)
        {
            lock (_syslock)
            {
                if (_instance == null)
                {
                    _instance = new AndroidASRListener();
                }
                return _instance;
            }
        }
        return _instance;
    }

    private void Init()
    {
        // Runs only on Android. Elsewhere _javaClient stays null, which the null check in every
        // handler relies on.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.tencent.nbf.pluginframework.bridge.asr.ASRListenerManager");
            _javaClient = jc.CallStatic<AndroidJavaObject>("getInstance");
        }
    }

    public void HandleASRFailed(string requestId, int errorCode)
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            if (_javaClient != null)
            {
                _javaClient.Call("handleASRFailed", requestId, errorCode);
            }
        });
    }

    public void HandleASRSilentTimeOut()
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            if (_javaClient != null)
            {
                _javaClient.Call("handleASRSilentTimeOut");
            }
        });
    }

    public void HandleASRStopRecord()
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            if (_javaClient != null)
            {
                _javaClient.Call("handleASRStopRecord");
            }
        });
    }

    public void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, UniSendMsgResponse response)
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            if (_javaClient != null)
            {
                LogUtils.i(TAG, "HandleASRSuccessed request " + requestId + " isFinish " + isFinish + " msgText " + msgText);
                // Only a final result carries the encoded response; partial results send null in
                // its place.
                if (isFinish)
                {
                    byte[] bytes = null;
                    try
                    {
                        bytes = JceUtils.Encode(response);
                    }
                    catch (Exception ex)
                    {
                        // An encoding failure is logged, and the Java side still gets the call,
                        // with null bytes.
                        LogUtils.e(ex.Message);
                    }
                    _javaClient.Call("handleASRSuccessed", requestId, isFinish, msgText, rspMsg, bytes);
                }
                else
                {
                    _javaClient.Call("handleASRSuccessed", requestId, isFinish, msgText, rspMsg, null);
                }
            }
        });
    }

    public void HandleASRTotalTimeOut()
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            if (_javaClient != null)
            {
                _javaClient.Call("handleASRTotalTimeOut");
            }
        });
    }

    /// <summary>
    /// Builds a java.util.ArrayList by calling add once per element, in list order.
    /// </summary>
    private AndroidJavaObject javaArrayFromCS(List<byte[]> values)
    {
        AndroidJavaObject arrayList = new AndroidJavaObject("java.util.ArrayList");
        for (int i = 0; i < values.Count; i++)
        {
            arrayList.Call<bool>("add", values[i]);
        }
        return arrayList;
    }

    public void HandleTTSFinished(bool isSuccessed, UniSendMsgResponse response)
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            LogUtils.i(TAG, "HandleTTSFinished request " + isSuccessed);
            if (_javaClient != null)
            {
                // A null response is passed as null rather than encoded. Here an exception from
                // JceUtils.Encode is not caught.
                if (response != null)
                {
                    _javaClient.Call("handleTTSFinished", isSuccessed, JceUtils.Encode(response));
                }
                else
                {
                    _javaClient.Call("handleTTSFinished", isSuccessed, null);
                }
            }
        });
    }
}
