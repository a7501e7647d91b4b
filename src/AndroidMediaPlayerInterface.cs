using UnityEngine;

/// <summary>
/// Registered with the host (UASceneManager.InitPelnetroBridge): the host's m4a player
/// (PelneTroBridge.PlayM4AAudio) calls onFinishM4aAudio when a track has played to its end, which
/// is sent on the main thread as "on_finish_m4a_audio".
/// </summary>
public class AndroidMediaPlayerInterface : AndroidJavaProxy
{
    public AndroidMediaPlayerInterface()
        : base("com.tencent.nbf.pluginframework.bridge.AndroidMediaPlayerInterface")
    {
    }

    public void onFinishM4aAudio()
    {
        Loom.MakeSureRunInMainThread(() => EventDispatcher.Instance.Dispatch(CustomEvent.ON_FINISH_M4A_AUDIO));
    }
}
