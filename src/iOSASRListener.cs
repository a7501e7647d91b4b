/*
 * Forwards ASR and TTS callbacks to functions linked into the iOS app through
 * DllImport("__Internal"), the form used for statically linked native code in iOS builds.
 * Responses are Jce-encoded first and passed with an explicit byte length, since the native side
 * receives the array as a pointer. Unlike the Android listener, calls run directly on the calling
 * thread. The singleton accessor uses double-checked locking, but the constructor is public, so
 * other instances can still be made.
 */
using System.Runtime.InteropServices;

using UnityEngine;
using jce;
using ASR;

public class iOSASRListener : ASRListener
{
    [DllImport("__Internal")]
    private static extern void _HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, byte[] msgResponse, int msgResponeLength);

    [DllImport("__Internal")]
    private static extern void _HandleASRFailed(string requestId, int errorCode);

    [DllImport("__Internal")]
    private static extern void _HandleASRSilentTimeOut();

    [DllImport("__Internal")]
    private static extern void _HandleASRTotalTimeOut();

    [DllImport("__Internal")]
    private static extern void _HandleASRStopRecord();

    [DllImport("__Internal")]
    private static extern void _HandleTTSFinished(bool isSuccessed, byte[] msgResponse, int msgResponeLength);


    public iOSASRListener()
    {

    }

    // singleton
    private static iOSASRListener _instance = null;
    private static readonly object _syslock = new object();

    public static iOSASRListener GetInstance()
    {
        if (_instance == null)
        {
            lock (_syslock)
            {
                if (_instance == null)
                {
                    _instance = new iOSASRListener();
                }
                return _instance;
            }
        }
        return _instance;
    }

    public void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, UniSendMsgResponse response)
    {
        // Unlike the Android listener, this encodes the response for partial results as well as
        // final ones. The bytes.Length argument assumes Encode returned an array.
        byte[] bytes = JceUtils.Encode(response);
        _HandleASRSuccessed(requestId, isFinish, msgText, rspMsg, bytes, bytes.Length);
    }

    public void HandleASRFailed(string requestId, int errorCode)
    {
        _HandleASRFailed(requestId, errorCode);
    }

    public void HandleASRSilentTimeOut()
    {
        _HandleASRSilentTimeOut();
    }

    public void HandleASRTotalTimeOut()
    {
        _HandleASRTotalTimeOut();
    }

    public void HandleASRStopRecord()
    {
        _HandleASRStopRecord();
    }

    public void HandleTTSFinished(bool isSuccessed, UniSendMsgResponse response)
    {
        byte[] bytes = JceUtils.Encode(response);
        _HandleTTSFinished(isSuccessed, bytes, bytes.Length);
    }
}
