/*
 * Lazily created singleton that builds a resource query for a list of bots and sends it through
 * NetworkManagerProxy, using a callback the caller supplies. Its own INetWorkCallback methods are
 * empty, so responses go only to the callback passed to sendRequest. HasNewVersion compares a
 * static config version with the cached one, then checks the speech cache.
 */
using System;
using Wup.Jce;
using UniNetWork;
using System.Collections.Generic;
using jce;
using UnityEngine;

//查询资源
public class GetUniAvataResourceEngine : INetWorkCallback
{
	private const string TAG = "pmr debug Unity GetUniAvataResourceEngine ";

	private static GetUniAvataResourceEngine mInstance;
	public static readonly string TTS_SPEECH_SERVER_VERSION = "TTSTextLastUpdateTime";
	public static readonly string TTS_SPEECH_LOCAL_VERSION = "tts_speech_local_version";
	private static int avCfgVersion = 0;
	private bool isComplete = true;
	private static int maxCount = 5;
	private int retryCount = 3;
	private GetUniAvataResourceEngine()
	{
	}
	
	// 获取唯一实例
	public static GetUniAvataResourceEngine GetSingleIntance()
	{
		if (mInstance == null)
		{
			// Double-checked creation: the outer null test skips the lock once the instance
			// exists, and the inner test stops two threads that both saw null from creating two
			// instances.
			lock (Type.GetType("GetUniAvataResourceEngine"))
			{
				if (mInstance == null)
				{
					mInstance = new GetUniAvataResourceEngine();
				}
			}
		}
		return mInstance;
	}

	private bool HasNewVersion(int botId) {
		// A static version of -1, or one below the bot's cached version, counts as new; otherwise
		// a missing or empty cached speech list also counts as new.
		if (avCfgVersion == -1 || avCfgVersion < AvCfgCacheUtil.GetInstance().GetAvCfgVersion(botId)) {
			return true;
		}
		List<UniAvatarSpeechAction> speechCache = JceCache.readListFromCache<UniAvatarSpeechAction> (TTSSpeechCacheManager.TTS_SPEECH_CACHE_FILE_NAME, Type.GetType ("jce.UniAvatarSpeech"));
		return speechCache == null || speechCache.Count == 0;
	}

	public void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
	{
	}
	
	public void OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
	{
	}
	
	public void OnSucceed(int seq, JceStruct request, JceStruct response)
	{
	}
	
	public void OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
	{
	}

	public void sendRequest(INetWorkCallback callback, List<BotSettingInfo> botSettingsList)
	{
		UniAvataResourceRequest request = new UniAvataResourceRequest();
		List<UniAvataReqItem> itemList = new List<UniAvataReqItem> ();
		// An empty bot list still sends a request, with an empty item list.
		for (int i = 0; i < botSettingsList.Count; i++) {
			UniAvataReqItem item = new UniAvataReqItem();
			item.botId = botSettingsList[i].botId;
			// Each item carries the bot's cached config version, and uniAvatarVersion is fixed at
			// 6 for every item.
			item.botAvaCfgVersion = AvCfgCacheUtil.GetInstance().GetAvCfgVersion(botSettingsList[i].botId);
			item.uniAvatarVersion = 6;
			itemList.Add(item);
			LogUtils.d("pmr debug Unity GetUniAvataResourceEngine sendRequest request.botId = " + item.botId
				+ " request.uniAvatarVersion = " + item.uniAvatarVersion + " request.botAvaCfgVersion = " + item.botAvaCfgVersion);
		}
		request.items = itemList;
		NetworkManagerProxy.sendRequest(request, callback);
	}


}
