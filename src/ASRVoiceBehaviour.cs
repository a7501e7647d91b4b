/*
 * Unity component that creates the ASRManager in Awake, passing itself and the TTS player
 * singleton, and stops recognition when it is destroyed.
 */
using ASR;
using Tts;
using UnityEngine;

public class ASRVoiceBehaviour : MonoBehaviour {
    private ASRManager mAsrManager;

    void Awake() {
        PelneTroBridge.GetInstance();
        mAsrManager = new ASRManager(this, TtsPlayer.GetInstance());
    }

    void Start () {
        
    }

    void Update () {
        
    }

    void OnDestroy() {
        if(mAsrManager != null)
            mAsrManager.StopAsr();
    }

    public ASRManager GetASRManager()
    {
        return mAsrManager;
    }
}
