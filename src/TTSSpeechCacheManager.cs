/*
 * Holds speech-and-action models built from server data and, for a given condition, picks the
 * best-scoring one to produce an SAMsg with an action and a speech line. UpdateTTSSpeechCache
 * parses JSON strings on the calling thread, then rebuilds mSpeechsMap2 on a thread pool under the
 * list's SyncRoot lock. GetSAMsg2 works on a snapshot of that list and scores each model by
 * multiplying weights from mCondWeightMap. SetCondWeightMap has to be filled first: a missing
 * weight key throws inside the scoring, and that model is skipped. GetCacheKey and IsExsitTTSData
 * locate cached TTS data by version, model type and an MD5 of the text.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using jce;

public class TTSSpeechCacheManager
{
	private const string TAG = "dev1 Unity--->TTSSpeechCacheManager ";
	public static readonly string TTS_SPEECH_CACHE_FILE_NAME = "tts_speech_cache_file_name";
	public static readonly int TTS_LIB_DEFALUT_MODEL_TYPE = 8;
	public static readonly int TTS_VESION = 2;

	private static TTSSpeechCacheManager mInstance;

	/// <summary>
	/// Holds BaseSAModel entries that PreCacheTTSDatas reads, while mSpeechsMap2 holds the
	/// BaseSAModel2 entries that GetSAMsg2 matches against. Both are synchronized wrappers, so
	/// single calls lock their SyncRoot.
	/// </summary>
	public System.Collections.ArrayList mSpeechsMap = System.Collections.ArrayList.Synchronized( new System.Collections.ArrayList( ) );

	public System.Collections.ArrayList mSpeechsMap2 = System.Collections.ArrayList.Synchronized( new System.Collections.ArrayList( ) );

	/// <summary>
	/// Maps a condition key to its weight. The keys are the strategy keys and the date, week and
	/// time condition types minus one.
	/// </summary>
	public Dictionary<int, float> mCondWeightMap = new Dictionary<int, float>();

	private TTSSpeechCacheManager()
	{
	}

	public void ClearAll()
	{
		mSpeechsMap.Clear();
		mSpeechsMap2.Clear();
		mCondWeightMap.Clear();
	}

	public void SetCondWeightMap(Dictionary<int, float> dictionary)
	{
		// Replaces the weights rather than merging them. Values are scaled by 100, so 0.5 becomes
		// 50, and a product of matched weights can rise above the starting score of 1.0.
		mCondWeightMap.Clear();
		foreach (var item in dictionary)
		{
			mCondWeightMap.Add(item.Key, item.Value * 100);
		}
	}

	/// <summary>
	/// Pres the cache TTS datas.
	/// </summary>
	private void PreCacheTTSDatas()
	{
		// Gathers the speech text of every model in mSpeechsMap into one list for the TTS cache,
		// using model type 8 and version 2.
		List<string> textList = new List<string>();

		//使用动作类型条件
		foreach (BaseSAModel speechModel in mSpeechsMap)
		{
			foreach (string text in speechModel.speechList)
			{
				textList.Add(text);
			}
		}

		// 语音库modelType，集团定制 = 8
		TTSForOpusManager.GetInstance().CacheTtsDatas(TTS_LIB_DEFALUT_MODEL_TYPE, textList, TTS_VESION);
	}

	private void CreateSpeechMap(List<jce.UniAvatarSpeechAction> speechCaches, System.Collections.ArrayList speechMap)
	{
		LogUtils.d("mInstance = " + mInstance + " speechMap = " + speechMap);
		// Existing entries are cleared only when new data is present, so an empty list leaves the
		// old models in place.
		if (speechCaches != null && speechCaches.Count > 0 && speechMap.Count > 0)
		{
			speechMap.Clear();
		}

		foreach (jce.UniAvatarSpeechAction speechAction in speechCaches)
		{
			BaseSAModel baseModel = new BaseSAModel();
			baseModel.sType = speechAction.sType;
			baseModel.speechList.AddRange(speechAction.speechList);
			baseModel.actionList.AddRange(speechAction.actionList);
			baseModel.timeScope = speechAction.timeScope;

			foreach (var item in speechAction.asRelationship)
			{
				baseModel.asRelationship.Add(item.Key, item.Value);
			}

			foreach (var item in speechAction.strategy)
			{
				baseModel.strategy.Add(item.Key, item.Value);
			}

			speechMap.Add(baseModel);
		}
	}

	private void CreateSpeechMap2(List<SpeechActionData> speechActionDatas, System.Collections.ArrayList speechMap)
	{
		// Same clearing rule as CreateSpeechMap: an empty input keeps the current models.
		if (speechActionDatas != null && speechActionDatas.Count > 0 && speechMap.Count > 0)
		{
			speechMap.Clear();
		}
		foreach (var speechAction in speechActionDatas)
		{
			BaseSAModel2 baseModel = new BaseSAModel2();
			baseModel.sType = speechAction.type;
			baseModel.speechList = speechAction.speechList;
			baseModel.selectedActionList = speechAction.selectedActionList;

			for (int i = 0; i < baseModel.selectedActionList.Count; i++)
			{
				SelectedActionData selectedAction = baseModel.selectedActionList[i];
				// Maps each action's position to its word index. GetSAMsg2 uses this map to choose
				// the speech line that goes with a randomly chosen action.
				baseModel.asRelationship.Add(i, selectedAction.wordIndex);
			}

			// Strategy keys 1, 2, 4, 5 and 6 are compared with the same keys of the condition in
			// GetSAMsg2. Key 2 (part) also drives the equipment check for type 6 models.
			baseModel.strategy.Add(1, speechAction.type);
			baseModel.strategy.Add(2, speechAction.part);
			baseModel.strategy.Add(4, speechAction.customSex);
			baseModel.strategy.Add(5, speechAction.scope.mood);
			baseModel.strategy.Add(6, speechAction.scope.priority);
			baseModel.scope = speechAction.scope;

			speechMap.Add(baseModel);
		}
	}

	/// <summary>
	/// Gets the singleton class instance.
	/// </summary>
	public static TTSSpeechCacheManager GetInstance()
	{
		// Double-checked locking: the lock is taken only while no instance exists yet.
		if (mInstance == null)
		{
			lock (typeof(TTSSpeechCacheManager))
			{
				if (mInstance == null)
				{
					mInstance = new TTSSpeechCacheManager();
				}
			}
		}
		return mInstance;
	}

	public void UpdateTTSSpeechCache(List<jce.UniAvatarSpeechAction> items, int botId, List<string> jsonDataList)
	{
		for (int i = 0; i < jsonDataList.Count; i++)
		{
			LogUtils.d(TAG, "jsonData--->" + jsonDataList[i]);
		}
		SpeechActionDataList speechActionDataList = new SpeechActionDataList();
		speechActionDataList.botId = botId;
		speechActionDataList.PaseData(jsonDataList);
		LogUtils.d(TAG, "-speechActionDataList.speechActionDatas.Count-->" + speechActionDataList.speechActionDatas.Count);
		// The map is rebuilt on a thread pool, so GetSAMsg2 may still see the old contents
		// until this finishes.
		Loom.QueueOnThreadPool(o =>
		{
			// Because ToArray on the synchronized wrapper takes this same lock, a reader gets
			// either the old list or the fully rebuilt one, never a half-cleared list.
			lock (mSpeechsMap2.SyncRoot)
			{
				CreateSpeechMap2(speechActionDataList.speechActionDatas, mSpeechsMap2);
			}
			LogUtils.d(TAG, "mSpeechsMap2.Count---->" + mSpeechsMap2.Count);
		});
	}

	private string GetCacheKey(int version, int modelType, string text)
	{
		// Invalid input yields an empty key. Otherwise, for example, version 2 and model type 8
		// give "2_8_" followed by the MD5 of the text.
		if (version < 0 || modelType < 0 || string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		return version + "_" + modelType + "_" + Md5Utils.GetMd5(text);
	}

	public bool IsExsitTTSData(string speech, int modelType, int version)
	{
		// The parameter order differs from GetCacheKey, which takes version first. The result is
		// true only when a directory exists at the cache path for the key.
		string key = GetCacheKey(version, modelType, speech);
		string filePath = JceCache.getPath(key, null);
		if (!System.IO.Directory.Exists(filePath))
		{
			if (!FileUtils.isExistInAssets("/tts/" + key))
			{
				return false;
			}
			return false;
		}

		return true;
	}

	/// <summary>
	/// 根据条件获取优先级最高若有匹配结果，优先级最高的话术
	/// </summary>
	/// <param name="condition">Condition.</param>
	public SAMsg GetSAMsg(SACondition condition)
	{
		return GetSAMsg2(condition);
	}

	/// <summary>
	/// 根据条件更新模型列表
	/// </summary>
	/// <param name="condition">Condition.</param>
	public SAMsg GetSAMsg2(SACondition condition)
	{
		// A null condition returns null. A condition with no match still returns a new SAMsg with
		// nothing filled in.
		if (condition == null)
		{
			return null;
		}

		SAMsg saMsg = new SAMsg();
		// The best score starts at 1.0 and must be beaten strictly, so a model that gained no
		// weight is never chosen this way.
		float maxRes = 1.0f;
		BaseSAModel2 matchedSAModel = null;

		List<BaseSAModel2> modelList = new List<BaseSAModel2>();
		LogUtils.d(TAG, "dev2 debug unity GetSAMsg2 mSpeechsMap.Count = " + mSpeechsMap2.Count);
		// Iterates a snapshot, so a concurrent rebuild cannot change the list during the loop.
		foreach (BaseSAModel2 model in mSpeechsMap2.ToArray())
		{
			if (condition.condMap[1] != model.sType)
			{
				continue;
			}

			if (model.sType == 4)
			{
				LogUtils.d(TAG, model);
			}
			LogUtils.d(TAG, condition.condMap[1] + "<-->" + model.sType);

			float res = 1.0f;

			if (model.strategy == null || (model != null && model.strategy.Count <= 0))
			{
				continue;
			}

			// Type 6 models skip strategy matching. Their score starts at 1.0 and can only grow
			// through time-scope weights.
			if (model.sType == 6)
			{
			}
			else
			{
				bool mismatched = false;
				foreach (var item in model.strategy)
				{
					try
					{
						int condValue = condition.condMap[item.Key];
						// A strategy value of 0 acts as a wildcard. Any other value must equal the
						// condition's value, or the whole model is rejected. For example, with
						// strategy {1:3, 4:1}, a matching condition and weights 0.5 and 0.2, the
						// score is 50 × 20 = 1000.
						if (item.Value == 0)
						{
							continue;
						}
						if (item.Value != 0 && condValue == item.Value)
						{
							res *= mCondWeightMap[item.Key];
						}
						else
						{
							res = 1.0f;
							mismatched = true;
							break;
						}
					}
					catch (Exception e)
					{
						LogUtils.d(TAG, "dev2 debug unity GetSAMsg2 " + e.Message);
						res = 1.0f;
						mismatched = true;
						break;
					}
				}
				if (mismatched)
				{
					continue;
				}
			}

			// The date range, weekday list and daily time window are each optional. Each one
			// present must contain the current time or the model is skipped, and each match
			// multiplies in its weight. A parse or lookup failure also skips the model.
			try
			{
				{
					//modified for multi-timescope 0417
					if (model.IsTimeScopeExist())
					{
						DateTime now = DateTime.Now;
						DayOfWeek dayOfWeek = now.DayOfWeek;

						if (!string.IsNullOrEmpty(model.scope.dateBegin))
						{
							DateTime dateBegin = Convert.ToDateTime(model.scope.dateBegin);
							DateTime dateEnd = Convert.ToDateTime(model.scope.dateEnd);
							// Strict comparisons, so the exact begin and end instants do not
							// match.
							if (now > dateBegin && now < dateEnd)
							{
								//只有能匹配日期的时候才查询其他是否能够匹配
								res *= mCondWeightMap[Convert.ToInt16(UA_SPE_COND_TYPE.COND_DATE) - 1];

							}
							else
							{
								continue;
							}
						}

						if (model.scope.weekdays != null && model.scope.weekdays.Count > 0)
						{
							// The current day is compared as a number where Sunday is 0 and
							// Saturday is 6.
							if (model.scope.weekdays.Contains(Convert.ToInt16(now.DayOfWeek)))
							{
								res *= mCondWeightMap[Convert.ToInt16(UA_SPE_COND_TYPE.COND_WEEK) - 1];
							}
							else
							{
								continue;
							}
						}

						if (!string.IsNullOrEmpty(model.scope.timeBegin))
						{
							// Times are read as "hours:minutes" and placed on today's date, with
							// seconds set to zero.
							string[] timeBegin = model.scope.timeBegin.Split(':');
							string[] timeEnd = model.scope.timeEnd.Split(':');

							TimeSpan tsBegin = new TimeSpan(
												   Convert.ToInt16(timeBegin[0]),
												   Convert.ToInt16(timeBegin[1]),
												   0
											   );

							TimeSpan tsEnd = new TimeSpan(
												 Convert.ToInt16(timeEnd[0]),
												 Convert.ToInt16(timeEnd[1]),
												 0
											 );

							DateTime DtBegin = DateTime.Today + tsBegin;
							DateTime DtEnd = DateTime.Today + tsEnd;

							if (now > DtBegin && now < DtEnd)
							{
								res *= mCondWeightMap[Convert.ToInt16(UA_SPE_COND_TYPE.COND_TIME) - 1];
							}
							else
							{
								continue;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				res = 1.0f;
				LogUtils.d(TAG, "dev2 debug unity parse timescope2 " + e.Message);
				continue;
			}

			// A strictly higher score takes over and discards type 6 candidates gathered at the
			// lower score. On an equal score, an earlier non-type-6 model keeps its place.
			if (res > maxRes)
			{
				maxRes = res;
				matchedSAModel = model;
				modelList.Clear();
			}

			if (model.sType == 6)
			{
				// Comparing with Double.Epsilon amounts to exact equality, so only type 6 models
				// tied with the current best join the random pool.
				if (Math.Abs(res - maxRes) < Double.Epsilon)
				{
					//判断是否该模型  装备（长幕表）
					int part = model.strategy[2];
					// Any other part is mapped to an item id, and the model counts only if the
					// player owns at least one of that item.
					if (part == 1)//全体类型  不需要判断装备项
					{
						modelList.Add(model);
					}
					else
					{
						int equipId = UniConfig.longIdleItemDic[(UniConfig.LONG_IDLE_TYPE)part];
						BagItemInfo myBagItem = UInfoUtils.GetMyItemInfoById(equipId);
						if (myBagItem != null && myBagItem.count > 0)
						{
							{
								LogUtils.d(TAG, "myBagItem.itemId---->" + myBagItem.itemId);
								modelList.Add(model);
							}
						}
					}
				}
			}
		}

		// One Random instance drives the pool pick, the action pick and the speech pick.
		System.Random random = new System.Random();
		LogUtils.d(TAG, "===========>modelList.Count=======>" + modelList.Count);
		if (modelList.Count > 0)
		{
			// If the pool has any models, a random one from it replaces the single best model.
			matchedSAModel = modelList[random.Next(modelList.Count)];
			LogUtils.d(TAG, "===========>matchedSAModel=======>");
		}

		LogUtils.d(TAG, "---MaxRes->>" + maxRes);
		LogUtils.d(TAG, "dev2 debug unity GetSAMsg2 matchedSAModel = " + matchedSAModel);
		if (matchedSAModel != null)
		{
			//set waitTimeSec
			saMsg.waitTime = matchedSAModel.scope.waitTimeSec;

			if (matchedSAModel.selectedActionList != null && matchedSAModel.selectedActionList.Count > 0)
			{
				// Picks a random action. Its first action id becomes actionName, and the full list
				// is kept in actionNameList.
				int actionIndex = random.Next(matchedSAModel.selectedActionList.Count);
				SelectedActionData selectedActionData = matchedSAModel.selectedActionList[actionIndex];
				saMsg.actionName = selectedActionData.actionIdList[0];
				saMsg.actionGroupName = selectedActionData.actionGroup;
				saMsg.actionNameList = selectedActionData.actionIdList;
				LogUtils.d("actionIndex--->" + actionIndex);
				LogUtils.d("=======saMsg2.actionName===" + saMsg.actionName);
				LogUtils.d("=======saMsg2.actionGroupName===" + saMsg.actionGroupName);
				int wordIndex = -1;

				if (matchedSAModel.asRelationship != null)
				{
					// A word index of 0 gives a random speech line. A positive index in range
					// gives that exact line, and one out of range gives an empty string. A
					// negative index leaves speechText as the new SAMsg had it, and with no entry
					// at all the line is random.
					if (matchedSAModel.asRelationship.TryGetValue(actionIndex, out wordIndex))
					{
						if (wordIndex == 0)
						{
							if (matchedSAModel.speechList != null && matchedSAModel.speechList.Count > 0)
							{
								saMsg.speechText = GetRandomSpeech(random, matchedSAModel.speechList);
								LogUtils.d(TAG, "000speechText==>" + saMsg.speechText);
							}
							else
							{
								LogUtils.d(TAG, "000speechList is null Or speechList.cout = 0, please check the CMS config..");
								saMsg.speechText = string.Empty;
							}
						}
						if (wordIndex > 0)
						{
							if (matchedSAModel.speechList != null && matchedSAModel.speechList.Count > 0 && wordIndex < matchedSAModel.speechList.Count)
							{
								saMsg.speechText = matchedSAModel.speechList[wordIndex];
								LogUtils.d(TAG, "000speechText==>" + saMsg.speechText);
							}
							else
							{
								LogUtils.d(TAG, "111speechList is null Or speechList.cout = 0, please check the CMS config..");
								saMsg.speechText = string.Empty;
							}
						}


					}
					else
					{
						saMsg.speechText = GetRandomSpeech(random, matchedSAModel.speechList);
						LogUtils.d(TAG, "random speechText==>" + saMsg.speechText);
					}
				}
			}
			else
			{
				// With no actions, the message carries an empty action name and a random speech
				// line.
				saMsg.actionName = string.Empty;
				saMsg.speechText = GetRandomSpeech(random, matchedSAModel.speechList);
			}
		}
		return saMsg;
	}

	private string GetRandomSpeech(System.Random random, List<string> speechList)
	{
		// A null or empty list yields an empty string rather than null.
		string speechText = string.Empty;
		if (speechList != null && speechList.Count > 0)
		{
			int speechIndex = random.Next(speechList.Count);
			speechText = speechList[speechIndex];
		}
		return speechText;
	}
}
