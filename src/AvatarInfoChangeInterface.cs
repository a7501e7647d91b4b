using System;
using jce;
using UnityEngine;

/// <summary>
/// Registered with the host (UASceneManager.InitPelnetroBridge) to be told of avatar info changes:
/// the host hands over the user's account (an encoded AvataUserInfo in the field bData), which
/// updates UInfo as the other account answers do.
/// </summary>
public class AvatarInfoChangeInterface : AndroidJavaProxy
{
    private const string TAG = "dev-->AvatarInfoChangeInterface ";

    public AvatarInfoChangeInterface()
        : base("com.tencent.nbf.pluginframework.bridge.AvatarInfoChangeInterface")
    {
    }

    /// <summary>
    /// The bytes are copied into a managed array before the global reference is deleted; decoding
    /// and the update run on the main thread. The bot choice is kept (isUpdate true).
    /// </summary>
    private void onAvatarInfoChange(AndroidJavaObject infoData)
    {
        LogUtils.d(TAG, "from android---->onAvatarInfoChange");
        IntPtr jobj = AndroidJNI.NewGlobalRef(infoData.GetRawObject());
        IntPtr jclassobj = AndroidJNI.GetObjectClass(jobj);
        IntPtr dataFieldPtr = AndroidJNIHelper.GetFieldID(jclassobj, "bData", "[B");
        IntPtr fieldValue = AndroidJNI.GetObjectField(jobj, dataFieldPtr);
        byte[] bData = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(fieldValue);
        AndroidJNI.DeleteGlobalRef(jobj);
        if (bData == null)
        {
            LogUtils.e(TAG, "onAvatarInfoChange: bData is null");
            return;
        }
        Loom.MakeSureRunInMainThread(() =>
        {
            AvataUserInfo info = JceUtils.Decode<AvataUserInfo>(bData, 0);
            UInfoUtils.UpdateAvataUserInfo(info, true);
        });
    }
}
