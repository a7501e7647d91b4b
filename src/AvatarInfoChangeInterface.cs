using UnityEngine;

/// <summary>
/// Registered with the host (UASceneManager.InitPelnetroBridge) to be told of avatar info changes.
/// </summary>
public class AvatarInfoChangeInterface : AndroidJavaProxy
{
    public AvatarInfoChangeInterface()
        : base("com.tencent.nbf.pluginframework.bridge.AvatarInfoChangeInterface")
    {
    }
}
