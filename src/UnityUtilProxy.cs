/*
 * Receives utility callbacks from Java and turns them into Unity events. Power, screen,
 * robot-switch and login changes are either dispatched as events or applied directly. controlMedia
 * copies a byte payload out of a Java object, then on the main thread stops TTS before sending the
 * payload as an action request.
 */
using System;
using UnityEngine;
public class UnityUtilProxy : AndroidJavaProxy
{
	private const string TAG = "dev-->UnityUtilProxy ";
	public UnityUtilProxy() : base("com.tencent.nbf.pluginframework.bridge.UnityUtilInterface")
	{
	}
	private void controlMedia(int controlType,AndroidJavaObject resPonseData)
	{
		LogUtils.d(TAG,"from android---->controlMedia--->controlType: "+controlType);
		IntPtr jobj = AndroidJNI.NewGlobalRef(resPonseData.GetRawObject()); 
		IntPtr jclassobj = AndroidJNI.GetObjectClass(jobj); 
		LogUtils.d(TAG,"controlMedia: resPonseData " + resPonseData.GetRawObject().ToString()); 
		// bData is the Java byte[] field. ConvertFromJNIArray copies it, so the queued lambda
		// still holds valid data after the global reference is deleted below.
		IntPtr dataFieldPtr = AndroidJNIHelper.GetFieldID(jclassobj,"bData","[B"); 
		LogUtils.d(TAG,"controlMedia: dataFieldPtr " + dataFieldPtr); 
		IntPtr fieldValue = AndroidJNI.GetObjectField(jobj,dataFieldPtr); 
		LogUtils.d(TAG,"controlMedia: FloatBuffer " + dataFieldPtr + " " + fieldValue); 
		byte[] bData = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(fieldValue); 
		Loom.MakeSureRunInMainThread(()=>{
			// 先停TTS
			EventDispatcher.Instance.Dispatch("on_stop_tts");
			ActionJceManager.GetIntance().SendRequest(controlType,bData);
		});
		AndroidJNI.DeleteGlobalRef(jobj); 
	}

    private void onPowerOn()
    {
        LogUtils.d(TAG, "onPowerOn from android-------");
		// Power-on becomes an on_intent event carrying "enterscene".
		EventDispatcher.Instance.Dispatch<string>("on_intent", "enterscene");
    }

	private void onPowerOff()
    {
        LogUtils.d(TAG, "onPoweroff from android-------");
		EventDispatcher.Instance.Dispatch("on_power_off");
    }

    private void changeRobot(int id)
    {
        LogUtils.d(TAG, "changeRobot from android------- id = " + id);
		EventDispatcher.Instance.Dispatch<int>("change_avatar", id);
    }

    private void onScreenStateChanged(bool state)
    {
        LogUtils.d(TAG, "onScreenStateChanged from android------- state = " + state);
        EventDispatcher.Instance.Dispatch <bool>("on_screen_state_changed", state);
    }

    //切换登录态回调
    private void onLogin(String uid)
    {
        LogUtils.d(TAG, "onLogin from android------- uid = " + uid);
        // Uses the data center's UInfo and falls back to UInfoUtils when that is null; in either
        // case the uid is written into the chosen object.
        UInfo uinfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        if (uinfo == null)
        {
            uinfo = UInfoUtils.GetUInfo();
        }
        uinfo.SetUid(uid);
    }
}
