/*
 * Sets up a speech-recognition test screen in Unity. Start hands a network bridge singleton to an
 * Android Java bridge object, wires the "asrButton" click, finds the "asrText" label, takes a TTS
 * player from the object tagged "ModelInstance", then builds an ASR manager with this component as
 * its listener. Failure and timeout callbacks update the label through Loom.QueueOnMainThread, the
 * stop callback rewrites the button caption, and the success callback only logs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class VoiceTest : MonoBehaviour, ASR.ASRListener
{

    private const string TAG = "ASR_";
    private Button btn;

    /// <summary>
    /// GameObject.Find returns null when no active object has the name, so a missing button or
    /// label makes Start throw before the ASR manager exists.
    /// </summary>
    void Start() {

        netWorkUnityBridge = NetWorkUnityBridge.GetInstance();
        
        AndroidJavaClass _bridge = new AndroidJavaClass("com.tencent.nbf.unitycore.PelnetroBridge");
        AdLocusJo = _bridge.CallStatic<AndroidJavaObject>("getInstance");
        // Hands the static bridge to the Java singleton through a JNI call.
        AdLocusJo.Call("setNetWorkUnityInterface", netWorkUnityBridge);

        GameObject btnObj = GameObject.Find("asrButton");
        Text bText = btnObj.GetComponentInChildren<Text>();
        bText.text = "开始录制";
        btn = btnObj.GetComponent<Button>();
        btn.onClick.AddListener(delegate () {
            this.OnClick();
        });

        GameObject dirObj = GameObject.Find("asrText");
        textView = dirObj.GetComponent<Text>();
        textView.text = "unity录音已经关闭";

        ttsPlayer = GameObject.FindWithTag("ModelInstance");
        mTts = ttsPlayer.GetComponent<Tts.TtsPlayerComponent>().getTtsPlayer();

        // The manager gets this component and the TTS player, and the listener is registered in a
        // separate step after construction.
        AsrManager = new ASR.ASRManager(this, mTts);
        AsrManager.AddASRListener(this);
    }

    private Text textView;
    private Tts.TtsPlayer mTts;
    public GameObject ttsPlayer;

    public AndroidJavaObject AdLocusJo;
    private ASR.ASRManager AsrManager;

    void Update()
    {
    }

    private void EndRecord() {

        GameObject btnObj = GameObject.Find("asrButton");
        Text bText = btnObj.GetComponentInChildren<Text>();
        bText.text = "识别中";
    }
    

    
    public AndroidJavaObject adASRLocusJo;
    public void OnClick()
    {
        // The caption changes only when the network check passes; otherwise the click just logs.
        if (ASR.ASRUitls.CheckNetworkIsConnect()){

            GameObject btnObj = GameObject.Find("asrButton");
            Text bText = btnObj.GetComponentInChildren<Text>();
            bText.text = "无效";
        }else {
            Debug.Log("ASR_net is not connected");
        }
    }

    /// <summary>
    /// Only logs, so nothing here needs the main thread.
    /// </summary>
    public void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, jce.UniSendMsgResponse response)
    {
        Debug.Log("ASR_response is success");
        Debug.Log("ASR_response text:" + msgText + " isEnd:" + isFinish + " msgText:" + rspMsg);
    }

    public void HandleASRFailed(string requestId, int errorCode)
    {
        // Unity UI may only be changed on the main thread, so the label update is queued there.
        Loom.QueueOnMainThread(() =>
        {
            textView.text = "ASR请求失败";
        });
    }

    public void HandleASRSilentTimeOut()
    {
        Loom.QueueOnMainThread(() =>
        {
            textView.text = "静音超时";
        });
    }

    public void HandleASRTotalTimeOut()
    {
        Loom.QueueOnMainThread(() =>
        {
            textView.text = "总时间超时";
        });
    }

    public void HandleASRStopRecord()
    {

        // The button is looked up by name on every call, as in EndRecord and OnClick.
        GameObject btnObj = GameObject.Find("asrButton");
        Text bText = btnObj.GetComponentInChildren<Text>();
        bText.text = "识别中";
    }

    /// <summary>
    /// Static, so every VoiceTest instance shares it and each Start reassigns it.
    /// </summary>
    static NetWorkUnityBridge netWorkUnityBridge;

    public void HandleTTSFinished(bool isSuccessed, jce.UniSendMsgResponse response)
    {
    }
    
}
