/*
 * Sends ASR requests, as text or as encoded voice, through AsrRequestTask and passes the network
 * callbacks on to a single IASREngineCallback listener. Each start returns a network seq, and the
 * task is kept in engineMap under that seq until a callback for it is handled; a seq not in the
 * map is logged and dropped. Failed tasks are restarted with the same task object. Retry counts
 * are kept per requestId, because every restart gets a new seq.
 */
using System;
using System.Collections.Generic;
using UniNetWork;
using jce;
namespace ASR
{
public class ASREngineManager : INetWorkCallback {
	private const string TAG = "ASREngineManager";
	AsrRequestTask networkEngine;
	IASREngineCallback listener;

	/// <summary>
	/// Maps the seq returned by AsrRequestTask.start to its task; the entry is removed when a
	/// success or failure callback for that seq is handled.
	/// </summary>
	Dictionary<int, AsrRequestTask> engineMap = new Dictionary<int, AsrRequestTask>();
    /// <summary>
    /// Failure count per requestId; entries are removed only on the final failure or by Reset.
    /// </summary>
    Dictionary<string, int> mRetryCacheMap = new Dictionary<string, int>();

	int MAX_RETRY_COUNT = 2;

    public interface IASREngineCallback {
		void OnASREngineSucceed(string requestId, int seqId, bool isFinish, string asrText, string rspMsg, UniSendMsgResponse response);
		void OnASREngineFailed(string requestId, int errCode);
	}

	public ASREngineManager(){}

	/// <summary>
	/// Encodes the text with Encoding.Default and sends it as a text message. The voice ID from
	/// ASRUitls becomes the requestId, while the returned value is the network seq that callbacks
	/// use.
	/// </summary>
	public int SendRequest(string text) {

        string seqId = ASRUitls.GetVoiceID();
		byte[] content = System.Text.Encoding.Default.GetBytes(text);
		LogUtils.d(TAG, "sendRequest(string text) seqId " + seqId + " content length " + content.Length);
        AsrRequestTask engine = AsrRequestTask.create(seqId  , content, ChatMsgType.CHAT_MSG_TYPE_TEXT);
		int req = engine.start(this);
		engineMap.Add(req, engine);
		LogUtils.d(TAG, "sendRequest(string text) and map length is " + engineMap.Count + " req is " + req);
		LogUtils.i(TAG, "sendRequest(string text) seqId: " + req);
		return req;
	}

	/// <summary>
	/// Sends the Jce-encoded voice object as a voice message, with its voiceId as the requestId.
	/// </summary>
	public int SendRequest(bot.UniASRVoice asrvoice ) {
			string seqId = asrvoice.voiceId;
			byte[] content = JceUtils.Encode(asrvoice);
			LogUtils.d(TAG, "sendRequest seqId " + seqId + " content length " + content.Length);
		    AsrRequestTask engine = AsrRequestTask.create(seqId, content, ChatMsgType.CHAT_MSG_TYPE_VOICE);
			int req = engine.start(this);
			engineMap.Add(req, engine);
			LogUtils.d(TAG, "sendRequest and map length is " + engineMap.Count + " req is " + req);
			LogUtils.i(TAG, "sendRequest seqId: " + req);
			return req;
	}

	public void OnSucceed(int seq, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response) {
	    LogUtils.i (TAG, "OnSucceed seqId: " + seq + " reponse is " + (response == null ? "null" : "not null"));
        UniSendMsgResponse rsp = response as UniSendMsgResponse;
		// A response that is null or of another type goes through the failure path with code -3,
		// so it is retried like a network error.
		if (rsp == null) {
			LogUtils.d (TAG, "OnSucceed rsp is null");
			OnFailed(seq, -3, request, response);
			return;
		}
		if (!engineMap.ContainsKey(seq)) {
			LogUtils.d(TAG, "OnSucceed map is not found seq:" + seq);
			foreach(int key in engineMap.Keys)
			{
				LogUtils.d(TAG, "OnSucceed map key:" + key);
			}
			return;
		}
	        
		AsrRequestTask task = (AsrRequestTask)engineMap[seq];
		// The entry is removed before the listener is called, so a later callback with the same
		// seq is treated as unknown.
		engineMap.Remove(seq);
		string requestId = task.getRequestId();
	    LogUtils.d(TAG, "OnSucceed remove seq success:" + seq+ " requestId:"+requestId+ " text:"+rsp.asrText+ " isEnd:"+(rsp.isFinalRes==1)+ " msgText:"+rsp.msg);
	    LogUtils.d(TAG, "OnSucceed msgType size is " + rsp.contents.Count);
		if (listener != null) 
		{
            if(rsp.contents.Count>0)
            {
                LogUtils.d(TAG, "====rsp.contents.Count==="+ rsp.contents.Count+", rsp.isFinalRes-->"+rsp.isFinalRes);
            }
			listener.OnASREngineSucceed(requestId, seq, rsp.isFinalRes == 1, rsp.asrText, rsp.msg, rsp);
		}
	}
		
	/// <summary>
	/// Retry trace with MAX_RETRY_COUNT 2: the first failure stores count 1 and retries. The next
	/// failures raise the count to 2 and then 3, retrying each time. The failure after that finds 3
	/// &gt; 2, so the listener gets -2 after three retries.
	/// </summary>
	public void OnFailed(int seq, int errorCode, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response) {
        LogUtils.d (TAG, "OnFailed seqId: " + seq + " errorCode " + errorCode);
        if (engineMap.ContainsKey(seq)) {
			AsrRequestTask task = (AsrRequestTask) engineMap[seq];
			engineMap.Remove(seq);
			string requestId = task.getRequestId();

            LogUtils.d (TAG, "OnFailed seqId: " + seq + " requestId " + requestId);
            if (mRetryCacheMap.ContainsKey(requestId)){
                LogUtils.d(TAG, "OnFailed seqId: " + seq + " requestId " + requestId + " " + mRetryCacheMap[requestId]);
				if(mRetryCacheMap[requestId] > MAX_RETRY_COUNT){
					mRetryCacheMap.Remove(requestId);
					if(listener != null) listener.OnASREngineFailed(requestId, -2);
				} else {
					mRetryCacheMap[requestId] = mRetryCacheMap[requestId] + 1;
					Retry(task, request);
				}
			} else {
                LogUtils.d (TAG, "OnFailed seqId: " + seq + "add requestId " + requestId + " to retry map");
				mRetryCacheMap.Add(requestId, 1);
				Retry(task, request);
	        }
		} else {
            LogUtils.e (TAG, "OnFailed cannot find seq: " + seq);
			foreach(int key in engineMap.Keys)
			{
				LogUtils.d(TAG, "OnFailed cache key list: " + key);
			}
	    }
	}

	/// <summary>
	/// Restarts the same task, which keeps its requestId, and stores it under the new seq, inside a
	/// call handed to Loom.MakeSureRunInMainThread. Nothing is restarted when request is null.
	/// </summary>
	void Retry(AsrRequestTask engine, Wup.Jce.JceStruct request) {
		if (request != null) {
			Loom.MakeSureRunInMainThread(() =>{
				int req = engine.start(this);
				engineMap.Add(req, engine);
				LogUtils.d(TAG, "retry and map length is " + engineMap.Count + " req is " + req);
			});
		}
	}

	public void SetASREngineCallback(IASREngineCallback listener) {
	    this.listener = listener;
	}

    public void OnSucceed(int seq, List<KeyValuePair<Wup.Jce.JceStruct, Wup.Jce.JceStruct>> response)
    {
        LogUtils.e(TAG, "OnSucceed seqId is " + seq + " in unimplement function");
    }

    /// <summary>
    /// Batch failure: the task is removed, and the listener gets -2 only if its requestId already
    /// has a retry count. No retry is started here.
    /// </summary>
    public void OnFailed(int seq, int errorCode, List<KeyValuePair<Wup.Jce.JceStruct, Wup.Jce.JceStruct>> response)
    {
        LogUtils.e(TAG, "OnFailed seqId is " + seq + " in unimplement function");
        LogUtils.d(TAG, "OnFailed seqId: " + seq + " errorCode " + errorCode);
        if (engineMap.ContainsKey(seq))
        {
            AsrRequestTask task = (AsrRequestTask)engineMap[seq];
            engineMap.Remove(seq);
            string requestId = task.getRequestId();

            LogUtils.d(TAG, "OnFailed seqId: " + seq + " requestId " + requestId);
            if (mRetryCacheMap.ContainsKey(requestId))
            {
                LogUtils.d(TAG, "OnFailed seqId: " + seq + " requestId " + requestId + " " + mRetryCacheMap[requestId]);
                if (listener != null) listener.OnASREngineFailed(requestId, -2);
            }
        }
        else
        {
            LogUtils.e(TAG, "OnFailed cannot find seq: " + seq);
            foreach (int key in engineMap.Keys)
            {
                LogUtils.d(TAG, "OnFailed cache key list: " + key);
            }
        }
    }

    /// <summary>
    /// Clears both maps, so callbacks for requests still in flight afterwards are logged as unknown
    /// seqs.
    /// </summary>
    public void Reset() {
        mRetryCacheMap.Clear();
        engineMap.Clear();
    }
}
}
