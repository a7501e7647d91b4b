/*
 * Connects a scene to the ASR manager and keeps the button and tip text for an immediate-mode GUI.
 * Start gets the manager from the ASRVoiceBehaviour on asrObject, and OnClick starts recognition
 * only when ASRUitls reports a network connection. As an ASRListener, it receives success,
 * failure, timeout and stop callbacks and writes a status string into mTipText, which OnGUIx shows
 * on a button.
 */
using System;
using ASR;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Tts;


[RequireComponent(typeof(AudioSource))]
public class TestVoice : MonoBehaviour, ASR.ASRListener
{
    private const string TAG = "ASR_";
    private Tts.TtsPlayer mTts;

    private ASR.ASRManager mAsrManager;

    private static NetWorkUnityBridge netWorkUnityBridge;

    public GameObject asrObject;

    string mBtnText = "开始录制";
    string mTipText = string.Empty;

    void Start()
    {
        PelneTroBridge.GetInstance();
        mBtnText = "开始录制";

        GameObject assrButton = GameObject.Find("asrText");
        mTipText = "unity录音已经关闭";

        if (asrObject != null)
        {
            // OnClick and the stop button both call mAsrManager, so asrObject must be assigned in
            // the inspector.
            mAsrManager = asrObject.GetComponent<ASRVoiceBehaviour>().GetASRManager();
        }
    }

    void Update()
    {
    }


    void EndRecord()
    {
        GameObject assrButton = GameObject.Find("asrButton");
        Text fff = assrButton.GetComponentInChildren<Text>();

        mBtnText = "识别中";
    }

    public void OnClick()
    {
        if (ASRUitls.CheckNetworkIsConnect())
        {
            mAsrManager.StartAsr();
        }
        else
        {
            LogUtils.d("ASR_net is not connected");
        }
    }

    public void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg,
        jce.UniSendMsgResponse msgReponse)
    {
        LogUtils.d("ASR_response is success");
        LogUtils.d("ASR_response text:" + msgText + " isEnd:" + isFinish + " msgText:" + rspMsg);
        mTipText = msgText;
    }

    public void HandleASRFailed(string requestId, int errorCode)
    {
        // The failure and timeout callbacks pass their text change through Loom.QueueOnMainThread,
        // while the success and stop callbacks assign mTipText directly.
        Loom.QueueOnMainThread(() =>
        {
            mTipText = "ASR请求失败";
        });
    }

    public void HandleASRSilentTimeOut()
    {
        Loom.QueueOnMainThread(delegate
        {
            mTipText = "静音超时";
        });
    }

    public void HandleASRTotalTimeOut()
    {
        Loom.QueueOnMainThread(delegate
        {
            mTipText = "总时间超时";
        });
    }


    public void HandleASRStopRecord()
    {
        mTipText = "识别中";
    }

    public void HandleTTSFinished(bool isSuccessed, jce.UniSendMsgResponse response)
    {
    }

    void OnGUIx()
    {
        if (GUI.Button(new Rect(900, 1300, 200, 100), mBtnText))
        {
            OnClick();
        }

        if (GUI.Button(new Rect(900, 1500, 200, 100), "结束录音"))
        {
            mAsrManager.StopAsr();
        }

        // This button only displays mTipText; clicking it does nothing.
        if (GUI.Button(new Rect(900, 1700, 200, 100), mTipText))
        {
        }
    }
}
