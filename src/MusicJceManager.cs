/*
 * Requests the next voice message from the server and plays what comes back. SendRequest builds a
 * UniGetNextMsgRequest and passes itself as the callback to NetworkManagerProxy, so the reply
 * arrives in OnSucceed or OnFailed. OnSucceed collects card details and every type-4 content item
 * into one VoiceCardInfo, then queues work on the main thread that finds the object tagged
 * "MusicPanel" and gives that card to its PlayPannel. Failures, a missing response or a response
 * of the wrong type only log and show a long toast.
 */
using jce;
using System.Collections.Generic;
using UnityEngine;
using UniNetWork;
using Wup.Jce;


public class MusicJceManager : INetWorkCallback
{
    private const string TAG = "dev Unity----->MusicJceManager ";
    /// <summary>
    /// Lazily created single instance, built by GetIntance under lockObj.
    /// </summary>
    private static MusicJceManager m_Instance = null;
    private static object lockObj = new object();

    private MusicJceManager()
    {

    }

    /// <summary>
    /// Single-request failure path: only logs and toasts, and neither retries nor tells the panel.
    /// </summary>
    void INetWorkCallback.OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
    {
        LogUtils.d(TAG, "MusicJceManager request has been failed~");
        PelneTroBridge.GetInstance().showToastLong("服务器返回错误1！");
    }

    void INetWorkCallback.OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
        LogUtils.d(TAG, "MusicJceManager request has been failed~");
        PelneTroBridge.GetInstance().showToastLong("服务器返回错误2！");
    }

    /// <summary>
    /// The batch OnSucceed overload below is empty, so this single-request overload is the only
    /// place results are handled.
    /// </summary>
    void INetWorkCallback.OnSucceed(int seq, JceStruct request, JceStruct response)
    {
        // Dispatch onSucceed callbacks in main thread to ensure that some UI operations are safe.
        LogUtils.d(TAG, "MusicJceManager request has been Succeed~");

        // Any response type other than UniGetNextMsgResponse is treated as an error and nothing is
        // played.
        if (response == null || !(response is UniGetNextMsgResponse))
        {
            LogUtils.d(TAG, "response is null or response is not UniGetNextMsgResponse " + (response == null));
            PelneTroBridge.GetInstance().showToastLong("服务器返回错误3！");
            return;
        }

        UniGetNextMsgResponse voiceGetResponse = (UniGetNextMsgResponse)response;
        // A non-zero ret is only logged; the contents are still processed.
        if (voiceGetResponse.ret != 0)
        {
            LogUtils.e(TAG, "UniGetNextMsgResponse返回不成功！！！");
        }

        VoicePlayItem voicePlayItem = null;
        // This card's intent is never set, so PlayPannel.SetUrlAndPlay sees null, which matches
        // neither "sys_stop" nor "sys_resume" and takes the Play branch.
        VoiceCardInfo vci = new VoiceCardInfo();

        if (voiceGetResponse.cardInfo != null)
        {
            LogUtils.i(TAG, "CardInfo " + voiceGetResponse.cardInfo.title + " needShow " + voiceGetResponse.cardInfo.needShow + " hasNext " + voiceGetResponse.cardInfo.hasNext + " icon url " + voiceGetResponse.cardInfo.iconUrl);
            // Title and icon are copied only when needShow is positive; otherwise they keep the
            // empty strings set by the VoiceCardInfo constructor.
            if (voiceGetResponse.cardInfo.needShow > 0)
            {
                vci.title = voiceGetResponse.cardInfo.title;
                vci.imageUrl = voiceGetResponse.cardInfo.iconUrl;
            }
        }

        if (voiceGetResponse != null && voiceGetResponse.contents != null && voiceGetResponse.contents.Count > 0)
        {
            foreach (ChatMsgContent item in voiceGetResponse.contents)
            {
                if (item != null)
                {
                    LogUtils.d(TAG, "-OnSucceed--ChatMsgType---->" + item.type);
                }
                // Items of any other type are logged and skipped; only type 4 carries a voice
                // payload.
                if (item != null && item.type == 4)
                {
                    // The item bytes are decoded as a VoicePlayItem, and its tts, music and effect
                    // voices become one VoiceUrl appended to the shared card.
                    voicePlayItem = JceUtils.Decode<VoicePlayItem>(item.data, 0);
                    LogUtils.i(TAG, "[OnSucceed]find voice object in response");
                    VoiceCardInfo.VoiceUrl voiceUrl = new VoiceCardInfo.VoiceUrl();
                    voiceUrl.tts = voicePlayItem.voiceTTS;
                    voiceUrl.music = voicePlayItem.voiceMusic;
                    voiceUrl.effect = voicePlayItem.voiceEffect;
                    vci.voiceUrlList.Add(voiceUrl);
                    LogUtils.d(TAG, "OnSucceed-->ttsURL-->" + voiceUrl.tts.url + ", musicURL-->" + voiceUrl.music.url + ", effectURL-->" + voiceUrl.effect.url);
                    // Scene lookup and component access are deferred to the main thread. Each
                    // lambda captures the same vci, so with two type-4 items the panel is handed
                    // the same card twice, by then holding both entries.
                    Loom.QueueOnMainThread(() =>{
                        GameObject playPanel = GameObject.FindGameObjectWithTag("MusicPanel");
                        PlayPannel playPannel= playPanel.GetComponent<PlayPannel>();
                        playPannel.SetUrlAndPlay(vci);
                    });
                }
            }
        }
    }

    void INetWorkCallback.OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }

    /// <summary>
    /// Double-checked locking: the outer null test skips the lock once the instance exists, and the
    /// inner test stops two racing callers from each creating one.
    /// </summary>
    public static MusicJceManager GetIntance()
    {
        if (m_Instance == null)
        {
            lock (lockObj)
            {
                if (m_Instance == null)
                {
                    m_Instance = new MusicJceManager();
                }
            }

        }
        return m_Instance;
    }

    /// <summary>
    /// Scene is passed through as given; PlayPannel.Next always sends 0 for it.
    /// </summary>
    public void SendRequest(int botId, int scene, int mediaType)
    {
        UniGetNextMsgRequest request = new UniGetNextMsgRequest();
        request.botId = botId;
        request.scene = scene;
        request.mediaType = mediaType;
        LogUtils.d(TAG, "send request--->botId: " + botId + ", scene: " + scene + ", mediaType: " + mediaType);
        // The request id returned by the proxy is discarded, so this class cannot match a
        // callback's seq to a particular call.
        NetworkManagerProxy.sendRequest(request, this);
    }
}
