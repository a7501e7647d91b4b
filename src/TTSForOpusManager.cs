/*
 * Singleton that stores and fetches cached TTS structures under keys built from a version, a model
 * type and the MD5 of the text. CacheTtsDatas caches each text in a thread-pool job.
 * GetTtsDataFromCache reads with TTSSpeechCacheManager's default version and model type, so it
 * finds only entries cached with those two values.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using UnityEngine;
using Wup.Jce;
using Tts;

public class TTSForOpusManager
{
	private const string TAG = "abc Unity--->TTSForOpusManager ";

     private static TTSForOpusManager mInstance;
	
    private TTSForOpusManager()
    {
      
    }

    public static TTSForOpusManager GetInstance()
    {
        
        if (null == mInstance)
        {
            lock (Type.GetType("TTSForOpusManager"))
            {

                if (mInstance == null)
                    mInstance = new TTSForOpusManager();
            }
        }

        return mInstance;
    }

    // 拼接key
    private string getCacheKey(int version,int modelType,string text)
    {
    	// Negative numbers or empty text give an empty key; otherwise version 3, model type 1 and
    	// text "hi" give "3_1_" followed by the MD5 of "hi".
    	if (version < 0 || modelType < 0 || string.IsNullOrEmpty(text)) {return string.Empty;}
    	return "" + version + "_" + modelType + "_" + Md5Utils.GetMd5(text);
    }
    
    // 从缓存中获取tts结构体
    public T GetTtsDataFromCache<T>(String speechText) where T : JceStruct, new()
	{
		string resultKey = getCacheKey(TTSSpeechCacheManager.TTS_VESION,TTSSpeechCacheManager.TTS_LIB_DEFALUT_MODEL_TYPE,speechText);
		LogUtils.d(TAG,"xyz debug unity GetSAMsg matchedSAModel.sType = " + resultKey);
		T tTSCommonData =JceCache.readJceFromCache<T>(resultKey);
		return tTSCommonData;
	}

	/// <summary>
	/// 将缓存的tts音下载出来，开启线程下载
	/// </summary>
	public void CacheTtsDatas(int modelType, List<String> speechs, int version)
	{
		if (null == speechs || speechs.Count == 0) {
			return;
		}

		// The lambda captures the list reference and reads it later on a pool thread.
		Loom.QueueOnThreadPool((o) => {
			foreach (string text in speechs)
			{
				LogUtils.d(TAG,"xyz debug unity need to cache TTS speech = " + text);
				TtsCacheUtils.getInstance().Cache(text, getCacheKey(version, modelType, text));
			}
		});
	}
}
