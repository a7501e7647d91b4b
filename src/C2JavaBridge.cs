/*
 * Forwards touch, scene, animation clip, body-touch and exception events from C# to a Java object
 * returned by Cs2JavaBridge.getInstance. Callers reach it through the lazily created GetInstance
 * singleton. Off Android the Java object is never fetched, so every forwarding method does nothing
 * beyond its logging.
 */
using UnityEngine;
public class C2JavaBridge
{
	public const string BRIDGE_PACKGE_NAME = "com.tencent.aimda.unity.bridge";
	private static C2JavaBridge singleton;
	private static readonly object syncObject = new object();

	private AndroidJavaObject javaClient;
	/// <summary>
	/// Private, so GetInstance is the only way to build one, and the Java lookup runs once, on
	/// first use.
	/// </summary>
	private C2JavaBridge()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass(BRIDGE_PACKGE_NAME + ".Cs2JavaBridge");
			javaClient = jc.CallStatic<AndroidJavaObject>("getInstance");
		}
	}
	
	public static C2JavaBridge GetInstance()
	{
		// The outer test skips the lock once the instance exists. The inner test stops two threads
		// that both saw null from each building an instance.
		if (singleton == null) {
			lock (syncObject) {
				if (singleton == null) {
					singleton = new C2JavaBridge();
				}
			}
		}

		return singleton;
	}
	
	internal void OnTouchDown(float x, float y, int pointer)
	{
		if (javaClient != null) {
			// Java methods are looked up by these name strings, so they must match the Java side
			// exactly.
			javaClient.Call ("OnTouchDown", x, y, pointer);
		}
	}

	internal void OnTouchDrag(float x, float y, int pointer)
	{
		if (javaClient != null) {
			javaClient.Call ("OnTouchDrag", x, y, pointer);
		}
	}
	
	internal void OnTouchUp(float x, float y, int pointer)
	{
		if (javaClient != null) {
			javaClient.Call ("OnTouchUp", x, y, pointer);
		}
	}
	
	internal void OnSceneLoad(UnityDirectorProxy sdp)
	{
		if (javaClient != null) {
			javaClient.Call("OnSceneLoad", sdp);
		}
	}
	
	internal void OnSceneUnload(UnityDirectorProxy sdp)
	{
		if (javaClient != null) {
			javaClient.Call("OnSceneUnload", sdp);
		}
	}
	
	internal void OnClipStart(string tag, AnimationClip te)
	{
		if (javaClient != null) {
			// The clip is converted with ClipInfo.fillClipInfo before it is sent with the tag.
			javaClient.Call("OnClipStart", tag, ClipInfo.fillClipInfo (te));
		}
	}
	
	internal void OnClipEnd(string tag, AnimationClip te)
	{
		if (javaClient != null) {
			javaClient.Call("OnClipEnd", tag, ClipInfo.fillClipInfo (te));
		}
	}

	public void OnClipEvent(string tag,AnimationClip te,string eventName)
	{
		LogUtils.d ("OnClipEvent:" + eventName);
		if (javaClient != null)
		{
			javaClient.Call("OnClipEvent", eventName);
		}
	}

	public void OnDanceComplete(string name)
	{
		if (javaClient != null)
		{
			javaClient.Call("OnDanceComplete", name);
		}
	}

	public void OnBodyTouched(string tag,string bodyName,int type)
	{
		LogUtils.d ("OnBodyTouched:" + bodyName);
		if (javaClient != null)
		{
			javaClient.Call("OnBodyTouched", tag,bodyName, type);
		}
	}

	public void ReportException(int type, string name, string reason, string stackTrace, bool quitProgram)
	{
		// Logging comes before the null check, so the report is logged even when no Java object
		// exists.
		LogUtils.d("ReportException: " + type + " name " + name + " reason " + reason + " stackTrace " + stackTrace + " quitProgram " + quitProgram);
		if (javaClient != null)
		{
			javaClient.Call("ReportException", type, name, reason, stackTrace, quitProgram);
		}
	}
}
