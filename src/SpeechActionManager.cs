/*
 * Singleton front for speech-action lookup. GetSAMsg passes a condition to TTSSpeechCacheManager
 * and logs the action name, action group, speech text and TTS data of the SAMsg that comes back.
 * It then returns that same message.
 */
using System;
using MySql.Data.MySqlClient;
using UnityEngine;



    public class SpeechActionManager
    {
		private const string TAG = "abc Unity----->SpeechActionManager ";
        private static SpeechActionManager mInstance;

        private SpeechActionManager()
        {
        }

        public static SpeechActionManager GetInstance()
        {
            // Double-checked creation: the outer test avoids taking the lock once the instance
            // exists, and the inner test stops a thread that waited on the lock from building a
            // second instance.
            if (null == mInstance)
            {
                lock (Type.GetType("SpeechActionManager"))
                {

                    if (mInstance == null)
                        mInstance = new SpeechActionManager();
                }
            }
            return mInstance;
        }

        public SAMsg GetSAMsg(SACondition condition)
        {
            if (null == condition) { LogUtils.e(TAG,"condition is null----");}

    		LogUtils.i(TAG,"xyz debug unity condition.condMap.Count = " + condition.condMap.Count);
            SAMsg saMsg = TTSSpeechCacheManager.GetInstance().GetSAMsg(condition);

    		LogUtils.i(TAG,"xyz debug unity GetSAMsg sAMsg.actionName = " + saMsg.actionName);
    		LogUtils.i(TAG,"xyz debug unity GetSAMsg sAMsg.actionGroupName = " + saMsg.actionGroupName);
    		LogUtils.i(TAG,"xyz debug unity GetSAMsg sAMsg.speechText = " + saMsg.speechText);
    		LogUtils.i(TAG,"xyz debug unity GetSAMsg sAMsg.tTSCommonData = " + saMsg.tTSCommonData);
    		
            return saMsg;
        }

    }
