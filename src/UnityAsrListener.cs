/*
 * Singleton listener that logs each ASR or TTS callback and then passes it to the
 * AndroidASRListener singleton, which its private constructor fetches once. That listener has no
 * Java client off Android, so calls routed here reach native code only on Android. A null check on
 * mNativeListener guards every forward, although the constructor always assigns it.
 */
using UnityEngine;
using jce;
using ASR;

public class UnityAsrListener : ASRListener
{
    private const string TAG = "UnityAsrListener";

    // singleton
    private static UnityAsrListener _instance = null;
    private static readonly object _syslock = new object();

    ASRListener mNativeListener;
    
    private UnityAsrListener()
    {
        mNativeListener = AndroidASRListener.GetInstance();
    }

    /// <summary>
    /// Double-checked locking as in AndroidASRListener: after the first creation, callers return
    /// without taking the lock.
    /// </summary>
    public static UnityAsrListener GetInstance()
    {
        if (_instance == null)
        {
            lock (_syslock)
            {
                if (_instance == null)
                {
                    _instance = new UnityAsrListener();
                }
                return _instance;
            }
        }
        return _instance;
    }

    public void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, UniSendMsgResponse response)
    {
        LogUtils.i(TAG, "HandleASRSuccessed");
        if (mNativeListener != null)
        {
            mNativeListener.HandleASRSuccessed(requestId, isFinish, msgText, rspMsg, response);
        }
    }

    public void HandleASRFailed(string requestId, int errorCode)
    {
        LogUtils.i(TAG, "HandleASRFailed");
        if (mNativeListener != null)
        {
            mNativeListener.HandleASRFailed(requestId, errorCode);
        }
    }

    public void HandleASRSilentTimeOut()
    {
        LogUtils.i(TAG, "HandleASRSilentTimeOut");
        if (mNativeListener != null)
        {
            mNativeListener.HandleASRSilentTimeOut();
        }
    }

    public void HandleASRTotalTimeOut()
    {
        LogUtils.i(TAG, "HandleASRTotalTimeOut");
        if (mNativeListener != null)
        {
            mNativeListener.HandleASRTotalTimeOut();
        }
    }

    public void HandleASRStopRecord()
    {
        LogUtils.i(TAG, "HandleASRStopRecord");
        if (mNativeListener != null)
        {
            mNativeListener.HandleASRStopRecord();
        }
    }

    public void HandleTTSFinished(bool isSuccessed, UniSendMsgResponse response)
    {
        LogUtils.i(TAG, "HandleTTSFinished");
        if (mNativeListener != null)
        {
            mNativeListener.HandleTTSFinished(isSuccessed, response);
        }
    }

    private bool CanPassToNative()
    {
        return true;
    }

}
