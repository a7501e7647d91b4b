using UnityEngine;

/// <summary>
/// Registered with the host as its ASR interface (PelneTroBridge.SetAsrManager), so the host can
/// reach the scene's ASRManager: start and stop a recording (as the iOS host does through
/// ASRManageriOSProxy), recognise a text, close the utterance, stop everything.
/// </summary>
public class ASRManagerProxy : AndroidJavaProxy
{
    private const string TAG = "ASRManagerProxy";
    private readonly ASR.ASRManager mAsrManager;

    public ASRManagerProxy(ASR.ASRManager asrManager)
        : base("com.tencent.nbf.pluginframework.bridge.asr.ASRUnityInterface")
    {
        mAsrManager = asrManager;
    }

    public void startAsr()
    {
        LogUtils.d(TAG, "startAsr");
        mAsrManager.StartAsr();
    }

    public void stopAsr()
    {
        LogUtils.d(TAG, "stopAsr");
        mAsrManager.StopRecord(false);
    }

    public void startRecognize(string text)
    {
        LogUtils.d(TAG, "startRecognize " + text);
        Loom.MakeSureRunInMainThread(() => mAsrManager.StartRecognize(text));
    }

    public void startWakeUp()
    {
        mAsrManager.StartWakeUp();
    }

    public void forceSendEnd()
    {
        mAsrManager.ForceSendEnd();
    }

    public void stopAll()
    {
        mAsrManager.StopAll(true);
    }
}
