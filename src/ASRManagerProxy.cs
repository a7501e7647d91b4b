using UnityEngine;

/// <summary>
/// Registered with the host as its ASR interface (PelneTroBridge.SetAsrManager), so the host can
/// reach the scene's ASRManager.
/// </summary>
public class ASRManagerProxy : AndroidJavaProxy
{
    private readonly ASR.ASRManager mAsrManager;

    public ASRManagerProxy(ASR.ASRManager asrManager)
        : base("com.tencent.nbf.pluginframework.bridge.asr.ASRUnityInterface")
    {
        mAsrManager = asrManager;
    }
}
