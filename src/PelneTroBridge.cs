/*
 * Singleton facade over the Java PelnetroBridge object, used by Lua and C# callers. On Android the
 * private constructor fetches the Java instance and registers the TTS proxy and the network bridge
 * with it. On other platforms javaClient stays null, and most wrappers return a default (null,
 * empty string, empty list, false) or do nothing. Most methods are thin name-for-name calls into
 * Java. A few convert Java results: Integer lists become an ArrayList, and a byte field is
 * Jce-decoded into LbsData. The M4A audio methods coordinate with UniConfig's cached URL and stop
 * flag.
 */
using Android;
using ASR;
using jce;
using ModelAnimation;
using System;
using System.Collections;
using Tts;
using XLua;
using UnityEngine;

/// <summary>
/// XLua attribute that exposes this class's members to Lua scripts.
/// </summary>
[LuaCallCSharp]
public class PelneTroBridge
{
	private const string TAG = "PelneTroBridge";
	private static PelneTroBridge singleton;

	private LbsData m_lbsData;
	private static readonly object syncObject = new object();
	public const string BRIDGE_PACKGE_NAME = "com.tencent.nbf.unitycore";

	private AndroidJavaObject javaClient = null;

	/// <summary>
	/// Runs once, from GetInstance. SetTtsPlayer and SetNetworkDelegate both test javaClient, so
	/// they must come after the getInstance call.
	/// </summary>
	private PelneTroBridge()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			LogUtils.i(TAG, "Init Pelnetro Bridge");
			AndroidJavaClass client = new AndroidJavaClass(BRIDGE_PACKGE_NAME + ".PelnetroBridge");
			javaClient = client.CallStatic<AndroidJavaObject>("getInstance");

			SetTtsPlayer();

			SetNetworkDelegate(NetWorkUnityBridge.GetInstance());
		}
	}

	/// <summary>
	/// Same double-checked lock as NetWorkUnityBridge.GetInstance: the second null test under the
	/// lock stops two threads from each building an instance.
	/// </summary>
	public static PelneTroBridge GetInstance()
	{
		if (singleton == null)
		{
			lock (syncObject)
			{
				if (singleton == null)
				{
					singleton = new PelneTroBridge();
				}
			}
		}
		return singleton;
	}

	/// <summary>
	/// Plain storage; GetSyncLBSData does not write to it.
	/// </summary>
	public LbsData lbsData
	{
		get { return m_lbsData; } 
		set { m_lbsData = value; } 
	}

	public void SetAsrManager(ASR.ASRManager asrManager)
	{
		LogUtils.i(TAG, "SetAsrManager javaclient is " + (javaClient == null ? "null" : "not null") + 
			" AsrMananger is " + (asrManager == null? "null" : "not null"));
		// Registration is skipped, and only logged, when either the Java client or the manager is
		// null.
		if (javaClient != null && asrManager != null)
		{
			LogUtils.i(TAG, "SetAsrManager done");
			javaClient.Call("setASRUnityInterface", new ASRManagerProxy(asrManager));
		}
	}

	/// <summary>
	/// Each call wraps a new TtsPlayerProxy, whose constructor adds another handler to the shared
	/// player's TtsState event.
	/// </summary>
	public void SetTtsPlayer()
	{
		if (javaClient != null)
		{
			javaClient.Call("setTtsPlayer", new TtsPlayerProxy());
		}
	}

    public void SetModelAnimator(ModelAnimator ma)
    {
        // Unlike SetAsrManager, this does not check the animator for null; a null animator is
        // still wrapped and passed to Java.
        if (javaClient != null)
        {
            javaClient.Call("setModelAnimator", new ModelAnimatorProxy(ma));
        }
    }

	public void SetNetworkDelegate(NetWorkUnityBridge netWorkUnityBridge)
	{
		if (javaClient != null && netWorkUnityBridge != null)
		{
			javaClient.Call("setNetWorkUnityInterface", netWorkUnityBridge);
		}
	}

	/// <summary>
	/// 显示或隐藏有界面的a进程的主界面，在启动进程时，会拉起logo界面
	/// </summary>
	/// <param name="isShow">If set to <c>true</c>, 显示或隐藏有界面的a进程的主界面，在启动进程时，会拉起logo界面.</param>
	public void ShowMainFrame(bool isShow)
	{
		if (javaClient == null)
		{
			return;
		}

		if (isShow)
		{
			javaClient.Call("showMainFrame");
		}
		else
		{
			// hideMainfFrame is the Java method name as it is spelled there; Call resolves methods
			// by exact name.
			javaClient.Call("hideMainfFrame");
		}
	}

	/// <summary>
	/// 获取avatar的卡片信息
	/// </summary>
	/// <returns>The robot cards info.</returns>
	public string GetRobotCardsInfo()
	{
		if (javaClient == null)
		{
			// Returns null, not an empty string, when there is no Java client; GetInternalPath
			// below returns String.Empty instead.
			return null;
		}
		
		return javaClient.Call<string>("getRobotCardsInfo");
	}

	public string GetRobotInfo(string key)
	{
		if (javaClient == null)
		{
			return null;
		}

		return javaClient.Call<string>("getRobotInfo", key);
	}

	/// <summary>
	/// 退出进程，首页有主界面的a进程需要首先拿到Activiyt调用finish方法
	/// </summary>
	public void CloseMainfFrame()
	{
		if (javaClient == null)
		{
			return;
		}
		
		javaClient.Call("finishAvatarPage");
	}

	//M4A解密之后缓存路径
	public string GetInternalPath()
	{
		if (javaClient == null)
		{
			return String.Empty;
		}

		return javaClient.Call<string>("getInternalDir");
	}

	/// <summary>
	/// 获取用户绑定的机器人列表
	/// </summary>
	/// <returns>机器人列表</returns>
	public ArrayList GetBindingBotList()
	{
		ArrayList ret = new ArrayList();
		if (javaClient == null)
		{
			return ret;
		}

		// The Java result is treated as a List of Integer. size and get walk the list and intValue
		// unboxes each entry, so a Java list [3, 7] becomes an ArrayList of two boxed ints. Null
		// entries are skipped, so the result can be shorter than size.
		AndroidJavaObject jo = javaClient.Call<AndroidJavaObject>("getBindingBotList");
		int botSize = jo.Call<int>("size");
		if (botSize > 0)
		{
			for (int i=0;i<botSize;i++)
			{
				AndroidJavaObject botJo = jo.Call<AndroidJavaObject>("get",i);
				if (botJo != null)
				{
					int id = botJo.Call<int>("intValue");
					ret.Add(id);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// 获取用户绑定的历史机器人列表
	/// </summary>
	/// <returns>机器人列表</returns>
	public ArrayList GetHistoryBotList()
	{
		ArrayList ret = new ArrayList();
		
		if (javaClient == null)
		{
			return ret;
		}
		
		// Same conversion as GetBindingBotList, applied to the history list.
		AndroidJavaObject jo = javaClient.Call<AndroidJavaObject>("getHistoryBindingBotList");

		int botSize = jo.Call<int>("size");
		if (botSize > 0)
		{
			for (int i=0;i<botSize;i++)
			{
				AndroidJavaObject botJo = jo.Call<AndroidJavaObject>("get",i);
				if (botJo != null)
				{
					int id = botJo.Call<int>("intValue");
					ret.Add(id);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// sourceScene, scene, sourceSlot, slotSplit, actionType
	/// </summary>
	/// <param name="sourceScene"></param>
	/// <param name="scene"></param>
	/// <param name="sourceSlot"></param>
	/// <param name="slotSplit"></param>
	/// <param name="actionType"></param>
	public void reportAction(string sourceScene, string scene, string sourceSlot, string slotSplit, int actionType)
	{
		if (javaClient == null)
		{
			return;
		}
		// The three reportAction overloads pass 5, 7 and 8 arguments. Call picks the Java
		// reportActionUnity overload that matches that count and the argument types.
		javaClient.Call("reportActionUnity", sourceScene, scene, sourceSlot, slotSplit, actionType);
	}

	/// <summary>
	/// sourceScene, scene, sourceSlot, slotSplit, position, status, actionType
	/// </summary>
	/// <param name="sourceScene"></param>
	/// <param name="scene"></param>
	/// <param name="sourceSlot"></param>
	/// <param name="slotSplit"></param>
	/// <param name="position"></param>
	/// <param name="status"></param>
	/// <param name="actionType"></param>
	public void reportAction(string sourceScene, string scene, string sourceSlot, string slotSplit, string position, string status, int actionType)
	{
		if (javaClient == null)
		{
			return;
		}
		javaClient.Call("reportActionUnity", sourceScene, scene, sourceSlot, slotSplit, position, status, actionType);
	}

	/// <summary>
	/// sourceScene, scene, sourceSlot, slotSplit, position, status, actionType, extraData
	/// </summary>
	/// <param name="sourceScene"></param>
	/// <param name="scene"></param>
	/// <param name="sourceSlot"></param>
	/// <param name="slotSplit"></param>
	/// <param name="position"></param>
	/// <param name="status"></param>
	/// <param name="actionType"></param>
	/// <param name="extraData"></param>
	public void reportAction(string sourceScene, string scene, string sourceSlot, string slotSplit, string position, string status, int actionType, string extraData)
	{
		if (javaClient == null)
		{
			return;
		}
		javaClient.Call("reportActionUnity", sourceScene, scene, sourceSlot, slotSplit, position, status, actionType, extraData);
	}

	/// <summary>
	/// 长Toast
	/// </summary>
	/// <param name="text"></param>
	public void showToastLong(string text)
	{
        // The text is logged before the null check, so it appears in logs even off Android.
        LogUtils.d(TAG, text);
		if (javaClient == null)
		{
			return;
		}

		javaClient.Call("showToastLong", text);
	}

	/// <summary>
	/// 短Toast
	/// </summary>
	/// <param name="text"></param>
	public void showToastShort(string text)
	{
        LogUtils.d(TAG, text);
		if (javaClient == null)
		{
			return;
		}
		javaClient.Call("showToastShort", text);
	}

	/// <summary>
	/// 变更avatar小屏页面的相对路径
	/// </summary>
	/// <param name="url">相对URL</param>
	public void jumpToPage(string url)
	{
		if (javaClient == null)
		{
			return;
		}

		javaClient.Call("jumpToPage", url);
	}

	/// <summary>
	/// 跳转到绑定机器人界面，有界面的avatar进程
	/// </summary>
	public void jumpToBindActvity()
	{
		if (javaClient == null)
		{
			return;
		}
		
		javaClient.Call("jumpToBindActvity");
	}

	/// <summary>
	/// 跳转到某个activity
	/// </summary>
	/// <param name="url">URL.</param>
	public void jumpToActivity(string url)
	{
        LogUtils.d(TAG, "jumpToActivity--->" + url);
		if (javaClient == null)
		{
			return;
		}
		
		javaClient.Call("jumpToActivity", url);
	}

	/// <summary>
	/// 使用Android系统播放M4A解密之后的音频
	/// </summary>
	/// <param name="url">解密之后的路径</param>
	public void PlayM4AAudio(String url)
	{
		if (javaClient == null)
		{
			return;
		}
        // Clearing the cached URL makes a later ResumeM4AAudio fall through to
        // resumeAudioInAndroid instead of replaying this URL, unless cacheURL is set again.
        UniConfig.cacheURL = String.Empty;
        javaClient.Call("playAudioInAndroid", url);
	}

	/// <summary>
	/// 停止Android系统播放的音频
	/// </summary>
	public void StopM4AAudio()
    {
        LogUtils.d(TAG, "===StopM4AAudio===");
		if (javaClient == null)
		{
			return;
		}

		javaClient.Call("stopAudioInAndroid");
	}

    /// <summary>
    /// 暂停Android系统播放的音频
    /// </summary>
    public void PauseM4AAudio()
    {
        LogUtils.d(TAG, "===PauseM4AAudio===");
        if (javaClient == null)
        {
            return;
        }

        javaClient.Call("pauseAudioInAndroid");
    }

    /// <summary>
    /// 恢复Android系统播放的音频
    /// </summary>
    public void ResumeM4AAudio()
    {
        // Order matters. A user-initiated stop takes priority over everything; next, a cached URL
        // is replayed from the start; only otherwise is the Java player asked to resume.
        if(UniConfig.isStopByMySelf){
            LogUtils.d(TAG, "=====paused by user, will not resume automatically===unity==============");
            return;
        }

        if (!String.IsNullOrEmpty(UniConfig.cacheURL))
        {
            LogUtils.d(TAG, "play UniConfig.cacheURL--->" + UniConfig.cacheURL);
            // PlayM4AAudio empties cacheURL, so each cached value is replayed once.
            PlayM4AAudio(UniConfig.cacheURL);
            return;
        }

        LogUtils.d(TAG, "=====ResumeM4AAudio===unity==============");
        if (javaClient == null)
        {
            return;
        }

        javaClient.Call("resumeAudioInAndroid");
    }

    /// <summary>
    /// Android系统是否正在播放音频
    /// </summary>
    public bool IsPlayingAudio()
    {
        if (javaClient == null)
        {
            return false;
        }

        return javaClient.Call<bool>("isPlayingAudioInAndroid");
    }

    /// <summary>
    /// 获取语音权限
    /// </summary>
    /// <returns></returns>
    public bool hasMicroPermission()
    {
        if (javaClient == null)
        {
            return false;
        }

        return javaClient.Call<bool>("hasMicroPermission");
    }

    /// <summary>
    /// Empty body; calls have no effect.
    /// </summary>
    public void PlayTTSComplete()
    {
    }

    public bool HasAudioAuthorize()
    {
        // Same result as hasMicroPermission, including false when there is no Java client.
        return hasMicroPermission();
    }

    public void SetRightSwipe(bool isEnable)
    {
    }

    public LbsData GetSyncLBSData()
    {
        if (javaClient == null)
        {
            return null;
        }

        AndroidJavaObject jbsJo = javaClient.Call<AndroidJavaObject>("getLbsData");
        if (jbsJo == null)
        {
            LogUtils.d(TAG, "lbsData---javaObj is null--");
            return null;
        }       

        // Reads the Java object's byte[] field bData through raw JNI under a global reference.
        // ConvertFromJNIArray copies the data into a managed array, so the reference can be
        // released before decoding.
        IntPtr jobj = AndroidJNI.NewGlobalRef(jbsJo.GetRawObject());
        IntPtr jclassobj = AndroidJNI.GetObjectClass(jobj);
        IntPtr dataFieldPtr = AndroidJNIHelper.GetFieldID(jclassobj, "bData", "[B");
        IntPtr fieldValue = AndroidJNI.GetObjectField(jobj, dataFieldPtr);
        byte[] bytes = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(fieldValue);
        AndroidJNI.DeleteGlobalRef(jobj);
        if (bytes == null)
        {
            LogUtils.d(TAG, "lbsData---bData is null--");
            return null;
        }
        LogUtils.d(TAG, "lbsData---bytes.Length-->" + bytes.Length);

        // Jce-decodes the bytes from offset 0. The result is only returned; the lbsData property
        // is left as it was.
        LbsData lbsData = JceUtils.Decode<LbsData>(bytes, 0);
        LogUtils.d(TAG, "lbsData-----lbsData.location->latitude-->" + lbsData.location.latitude +
            ", longitude-->" + lbsData.location.longitude + "-lbsData.cells.Count-->" + lbsData.cells.Count + "--lbsData.wifis.Count-->" + lbsData.wifis.Count);
        for (int i = 0; i < lbsData.cells.Count; ++i)
        {
            LbsCell lbsCell = lbsData.cells[i];
            LogUtils.d(TAG, lbsCell.cellId + ", " + lbsCell.lac + ", " + lbsCell.mcc + ", " + lbsCell.mnc + ", " + lbsCell.rssi);
        }

        LogUtils.d(TAG, "" + lbsData.ToString());
        return lbsData;
    }

    /*
	取回Jce结果后通过通用性方法调用3A的NetworkManager实例的onResponse
	*/
    public void HandleMediaMsg(string requestId, UniSendActionResponse response)
    {
        if (javaClient == null)
        {
            return;
        }
        // If encoding throws, the error is logged and handleMediaMsg is still called, with null
        // bytes.
        byte[] bytes = null;
        try
        {
            bytes = JceUtils.Encode(response);
        }
        catch (Exception e)
        {
            LogUtils.e(e.Message);
        }
        javaClient.Call("handleMediaMsg", requestId, bytes);
    }

    public void LoadAvatarFinish()
    {
        if (javaClient == null)
        {
            return;
        }
        // js有调用Uniuni.loadAvatarFinish()
        javaClient.Call("loadAvatarFinish");
    }

    /// <summary>
    /// Builds a Java String[] of the same length through java.lang.reflect.Array: newInstance
    /// creates the array and set fills each slot with a new java.lang.String. An empty C# array
    /// gives an empty Java array.
    /// </summary>
    private AndroidJavaObject javaArrayFromCS(string[] values)
    {
        AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
        AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject>("newInstance", new AndroidJavaClass("java.lang.String"), values.Length);

        for (int i = 0; i < values.Length; ++i)
        {
            arrayClass.CallStatic("set", arrayObject, i, new AndroidJavaObject("java.lang.String", values[i]));
        }

        return arrayObject;
    }


    /// <summary>
    /// 埋点AvatarBus.beaconReport
    /// </summary>
    /// <param name="scene">目标场景值</param>
    /// <param name="sourceScene">来源场景值</param>
    /// <param name="position">位置位</param>
    /// <param name="sEvent">事件</param>
    /// <param name="sParams">自定义字段数组</param>
    public void beaconReport(string scene, string sourceScene, string position, string sEvent, string[] sParams = null)
    {
        // A null sParams is logged as length 0.
        LogUtils.d(TAG, "scene: " + scene + ", sourceScene: " + sourceScene + ", position: " + position + ", sEvent: " + sEvent + ", sParams.Length: " + (sParams == null ? 0 : sParams.Length));
        AndroidJavaObject paramObject = null;
        if (sParams != null)
        {
            paramObject = javaArrayFromCS(sParams);
        }

        if (javaClient == null)
        {
            return;
        }
        javaClient.Call("beaconReport", scene, sourceScene, position, sEvent, sParams);
    }

    /// <summary>
    /// 取当前是否静音，true:静音，false:不静音
    /// </summary>
    /// <returns></returns>
    public bool IsMediaSilentMode()
    {
        if (javaClient == null)
        {
            return false;
        }

        return javaClient.Call<bool>("isMediaSilentMode");
    }

    /// <summary>
    /// 设置主界面入口红点
    /// </summary>
    public void setEntranceRedPointToAPP(bool isShow)
    {
        if (javaClient == null)
        {
            return;
        }

        LogUtils.d(TAG, "call android setEntranceRedPoint-->" + isShow);
        javaClient.Call("setEntranceRedPoint", isShow);
    }

    #region  桌面壁纸
    public void setWallPaper(string idStr)
    {
        LogUtils.i(TAG, "--setWallPaper--" + idStr);
        if(javaClient == null)
        {
            return;
        }

        javaClient.Call("setWallPaper", idStr);
    }

    /// <summary>
    /// Returns false both when Java reports false and when there is no Java client.
    /// </summary>
    public bool isWallPaperProcess()
    {
        if (javaClient == null)
        {
            return false;
        }
        bool b = javaClient.Call<bool>("isWallPaperProcess");
        return b;
    }

    public void notifyRoleChange()
    {
        LogUtils.i(TAG, "--notifyRoleChange--");
        if(javaClient == null)
        {
            return;
        }

        javaClient.Call("notifyRoleChange");
    }
    #endregion

    /// <summary>
    /// 在Unity初始化好UnityUtilProxy之后调用
    /// </summary>
    public void SetUnityUtilProxyUpdateUID()
    {
    }

    /// <summary>
    /// Empty body; calls have no effect.
    /// </summary>
    public void setLoadComplete()
    {
    }

    /// <summary>
    /// ios需要注册的函数，在android为空实现
    /// </summary>
    public bool isFileExistsInIOS(string path)
    {
    	return false;
    }

    //only for editor runtime test
    public string GetRobotCardsInfoInEditor()
    {
			// Fixed editor sample: JSON with isOpen 1 and a botlist of three entries, each holding
			// a botId and a card image url.
			string result = "{\"isOpen\": 1,\"botlist\": [{\"botId\": 14001,\"url\": \"http://cards.example/uniavatar/card14001.png\"}, {\"botId\": 14002,\"url\": \"http://cards.example/uniavatar/card14002.png\"}, {\"botId\": 14003,\"url\": \"http://cards.example/uniavatar/card14003.png\"}]}";
			return result;
    }

    public string GetRobotInfoInEditor(string key)
    {
        // Returns an empty string for every key, whereas GetRobotInfo returns null when there is
        // no Java client.
        var str = string.Empty;
        return str;
    }
}
