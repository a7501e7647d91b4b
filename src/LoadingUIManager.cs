/*
 * Sends avatar user-info, login and resource requests to the server and turns the replies into
 * EventDispatcher events for the loading UI. A single shared instance passes itself as the
 * callback on each request, and OnSucceed routes each reply by its response type to a handler. The
 * user-info handler announces which bot to show. The login handler stores score and user state.
 * The resource handler builds per-bot download lists with a total byte size. In car mode
 * (UniConfig.IsCar), request failures and resource errors end in PlanB, which raises one
 * offline/network-error event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Wup.Jce;
using jce;
using UniNetWork;

public class LoadingUIManager : INetWorkCallback
{
    private const string TAG = "dev Unity----->LoadingUIManager ";

    /// <summary>
    /// Lazily created singleton; m_lockObj guards its first creation so that threads calling
    /// GetInstance at the same time share one instance.
    /// </summary>
    private static LoadingUIManager m_instance;
    private static object m_lockObj = new object();

    /// <summary>
    /// Resource lists from the latest successful resource response; each such response replaces
    /// this list with a new one.
    /// </summary>
    private List<BotResInfos> mBotResInfos;

    /// <summary>
    /// Double-checked locking: the outer check skips the lock once the instance exists. The inner
    /// check stops a thread that waited on the lock from creating a second instance.
    /// </summary>
    public static  LoadingUIManager GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new LoadingUIManager();
                }
            }
        }
        return m_instance;
    }

    /// <summary>
    /// Private, so the only way to get an instance is through GetInstance.
    /// </summary>
    private LoadingUIManager()
    {
    }


    /// <summary>
    /// Explicit interface implementation, so it is reached only through an INetWorkCallback
    /// reference, which the Send methods hand to the network layer. A null response raises
    /// on_resp_null. Otherwise separate type checks pick the handler, and a response of any other
    /// type is ignored.
    /// </summary>
    void INetWorkCallback.OnSucceed(int seq, JceStruct request, JceStruct response)
    {
        if (response == null)
        {
            LogUtils.e(TAG, "response is null-->" + (response == null));
            EventDispatcher.Instance.Dispatch("on_resp_null");
            return;
        }

        if (response is GetAvataUserInfoResponse)
        {
            LogUtils.i(TAG, "=======GetAvataUserInfoResponse=======");
            HandleGetUserInfoResp(response);
        }

        if (response is AvataUserLoginResponse)
        {
            LogUtils.i(TAG, "=======AvataUserLoginResponse=======");
            HandleLoginResp(response);
        }

        if (response is UniAvataResourceResponse)
        {
            LogUtils.i(TAG, "=======UniAvataResourceResponse=======");
            HandleResResp(response);
        }
    }


    /// <summary>
    /// Only car mode reacts beyond logging, by running PlanB; in other builds a failed request
    /// raises no event.
    /// </summary>
    public void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
    {
        LogUtils.e(TAG, "LoadingUIManager服务器返回错误！errorCode = " + errorCode);
        if (UniConfig.IsCar)
        {
            PlanB();
            return;
        }
    }

    /// <summary>
    /// Batched replies are ignored; the Send methods below each send one request struct.
    /// </summary>
    public void OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }

    /// <summary>
    /// Same handling as the single-request failure: it logs the failure and runs PlanB only in car
    /// mode.
    /// </summary>
    public void OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
        LogUtils.e(TAG, "LoadingUIManager服务器返回错误！errorCode = " + errorCode);
        if (UniConfig.IsCar)
        {
            PlanB();
            return;
        }
    }

    /// <summary>
    /// Requests the resource list for one bot; the reply reaches HandleResResp through OnSucceed.
    /// </summary>
    public void SendRequest(int botId)
    {
        UniAvataResourceRequest urr = new UniAvataResourceRequest();
        List<UniAvataReqItem> items = new List<UniAvataReqItem>();
        UniAvataReqItem item = new UniAvataReqItem();
        item.botId = botId;
        // Carries the config version that AvCfgCacheUtil has cached for this bot.
        item.botAvaCfgVersion = AvCfgCacheUtil.GetInstance().GetAvCfgVersion(item.botId);
        if (UniConfig.IsCar)
        {
            item.uniAvatarVersion = 1;
        }
        else
        {
            item.uniAvatarVersion = 6;
        }
        items.Add(item);
        LogUtils.i(TAG, "sendRequest request.botId = " + item.botId + " request.uniAvatarVersion = " + item.uniAvatarVersion + " request.botAvaCfgVersion = " + item.botAvaCfgVersion + " isCar = " + UniConfig.IsCar);
        urr.items = items;
        // Passing this makes the singleton the callback for the reply or failure.
        NetworkManagerProxy.sendRequest(urr, this);
    }

    /// <summary>
    /// The reply is handled by HandleLoginResp.
    /// </summary>
    public void SendLoginRequest(int botId, string uId)
    {
        AvataUserLoginRequest alr = new AvataUserLoginRequest();
        alr.botId = botId;
        alr.uid = uId;
        LogUtils.i(TAG, "--aulr.botId--" + alr.botId + "-aulr.uid--" + alr.uid);
        NetworkManagerProxy.sendRequest(alr, this);
    }

    /// <summary>
    /// The reply is handled by HandleGetUserInfoResp.
    /// </summary>
    public void SendGetUserInfoRequest(int botId, string uId)
    {
        GetAvataUserInfoRequest gai = new GetAvataUserInfoRequest();
        gai.botId = botId;
        gai.uid = uId;
        LogUtils.i(TAG, "--gair.botId--" + gai.botId + "-gair.uid--" + gai.uid);
        NetworkManagerProxy.sendRequest(gai, this);
    }

    private void HandleGetUserInfoResp(JceStruct response)
    {
        if (response == null || !(response is GetAvataUserInfoResponse))
        {
            LogUtils.e(TAG, "response is null or response is not GetAvataUserInfoResponse " + (response == null));
            return;
        }

        GetAvataUserInfoResponse gair = (GetAvataUserInfoResponse)response;
        // A nonzero ret is only logged, so listeners get no on_update_botId event for this reply.
        if (gair.ret != 0)
        {
            LogUtils.e(TAG, "GetAvataUserInfoResponse返回不成功！！！" + gair.ret + "---" + gair.msg);
            return;
        }


        int lastBotId = gair.avataUserInfo.lastUsedBotId;
        int lastCarBotId = gair.avataUserInfo.lastCarBotId;
        string lastUsedSceneId = gair.avataUserInfo.lastUsedSceneId;
        string lastUsedEffectId = gair.avataUserInfo.lastUsedEffectId;
        LogUtils.i(TAG, "last botId from server--->" + lastBotId + ", last carId from server--->" + lastCarBotId + ", uid====>" + gair.avataUserInfo.uid + ", isCar = " + UniConfig.IsCar + ", lastUsedSceneId-->" + lastUsedSceneId + ", lastUsedEffectId-->" + lastUsedEffectId);


        // Non-car builds report lastUsedBotId, replacing 20004 with 14004 first; car builds report
        // lastCarBotId instead. Example: a non-car build that receives lastUsedBotId 20004
        // dispatches 14004.
        if (!UniConfig.IsCar)
        {
            if (lastBotId == 20004)
            {
                lastBotId = 14004;
            }

            EventDispatcher.Instance.Dispatch<int>("on_update_botId",   lastBotId);
        }
        else
        {
            EventDispatcher.Instance.Dispatch<int>("on_update_botId", lastCarBotId);
        }
    }


    private void HandleLoginResp(JceStruct response)
    {
        if (response == null || !(response is AvataUserLoginResponse))
        {
            LogUtils.e(TAG, "response is null or response is not AvataUserLoginResponse " + (response == null));
            // Unlike the user-info handler, an unusable login reply notifies listeners through
            // on_resp_null.
            EventDispatcher.Instance.Dispatch("on_resp_null");
            return;
        }

        AvataUserLoginResponse alResponse = (AvataUserLoginResponse)response;
        // On a nonzero ret the server's msg is shown as a long toast, and the method stops before
        // UniConfig scores or user info change.
        if (alResponse.ret != 0)
        {
            LogUtils.e(TAG, "AvataUserLoginResponse返回不成功！！！" + alResponse.ret + "---" + alResponse.msg);
            PelneTroBridge.GetInstance().showToastLong(alResponse.msg);
            return;
        }

		AvataUserInfo info = alResponse.avataUserInfo;

        long leftScore = info.leftScore;

        int lastBotId = info.lastUsedBotId;
        string lastUsedSceneId = info.lastUsedSceneId;
        string lastUsedEffectId = info.lastUsedEffectId;
        List<AvataPropItem> itemList = info.propList;

        // loginType chooses which score slot gets the income: 1 fills HistoryScore, 2 fills
        // FirstScore, and any other value zeroes both. The slot not chosen is always reset to 0.
        // Example: loginType 2 with an income score of 30 gives FirstScore 30 and HistoryScore 0.
        AvataUserIncome userIncome = alResponse.income;
        if (alResponse.loginType == 1)          // 非首启屏不弹金币获得对话框
        {
            UniConfig.HistoryScore = (int)userIncome.score;
            UniConfig.FirstScore = 0;
        }
        else if (alResponse.loginType == 2)     // 首启屏弹金币获得对话框
        {
            UniConfig.FirstScore = (int)userIncome.score;
            UniConfig.HistoryScore = 0;
        }
        else
        {
            UniConfig.FirstScore = 0;
            UniConfig.HistoryScore = 0;
        }

        LogUtils.i(TAG, "type--->" + userIncome.type + ", leftScore-->" + leftScore + ", botId--->" + lastBotId + ", lastUsedSceneId-->" + lastUsedSceneId + ", lastUsedEffectId--->" + lastUsedEffectId + ", itemList.Count-->" + itemList.Count + ", UniConfig.FirstScore->" + UniConfig.FirstScore + ", UniConfig.HistoryScore-->" + UniConfig.HistoryScore);
        // Runs before the beacon reports below, which read intimacy and score through UInfoUtils.
        UInfoUtils.UpdateAvataUserInfo(info, false);

        BeaconReport(UniConfig.PAGE_CHARACTER_INTIMACY, "intimacy_enter", new string[] { UInfoUtils.GetIntimacy().ToString() });
        BeaconReport(UniConfig.PAGE_CHARACTER_INTIMACY, "coin_app_open", new string[] { UInfoUtils.GetScore().ToString() });


			// FindGameObjectWithTag is a Unity API that must run on the main thread, so the check
			// is queued there. on_update_score fires only if a GameObject tagged Robot exists;
			// otherwise it is just logged.
			Loom.QueueOnMainThread(()=>{
				GameObject go = GameObject.FindGameObjectWithTag ("Robot");
				if (go != null)
				{
					LogUtils.i(TAG, "=======ON_UPDATE_SCORE======");
					EventDispatcher.Instance.Dispatch("on_update_score");
				}
				else
				{
					LogUtils.i(TAG, "----model animator not init---");
				}
			});
    }




    private void HandleResResp(JceStruct response)
    {
        // For an unusable reply a toast is shown. Car mode then falls back to PlanB, and other
        // builds raise on_resp_null.
        if (response == null || !(response is UniAvataResourceResponse))
        {
            LogUtils.i(TAG, "response is null or response is not UniAvatarResourceResponse " + (response == null));
            PelneTroBridge.GetInstance().showToastLong("服务器返回错误！");
            if (UniConfig.IsCar)
            {
                PlanB();
            }
            else
            {
                EventDispatcher.Instance.Dispatch("on_resp_null");
            }
            return;
        }
        
        UniAvataResourceResponse urr = (UniAvataResourceResponse) response;
        // A nonzero ret sends car mode to PlanB and other builds to on_get_res_error; in both
        // cases mBotResInfos keeps its earlier value.
        if (urr.ret != 0)
        {
            LogUtils.e(TAG, "UniAvataResourceResponse返回不成功！！！" + urr.ret + "---" + urr.msg);
            if (UniConfig.IsCar)
            {
                PlanB();
                return;
            }
            EventDispatcher.Instance.Dispatch("on_get_res_error");
            return;
        }

        List<UniAvataResourceCfg> cfgList = urr.cfgList;
        // A fresh list is built for each response, so a later response drops the earlier bots'
        // entries.
        mBotResInfos = new List<BotResInfos>();
        // Sum of zipFileSize over every file of every bot; for example, two files of 1000 and 2500
        // give 3500.
        long totalSize = 0;
        for (int i = 0; i < cfgList.Count; i++)
        {
            UniAvataResourceCfg cfg = cfgList[i];
            BotResInfos resInfos = new BotResInfos();
            resInfos.botId = cfg.botId;
            resInfos.avcVersion = cfg.botConf.botAvaCfgVersion;
            resInfos.maxCount = cfg.botConf.priorityMax;
            resInfos.botConf = cfg.botConf;
            LogUtils.i(TAG, "botResInfos.avcVersion--->" + resInfos.avcVersion);
            LogUtils.i(TAG, "config json count-->" + resInfos.botConf.speechActionCfgJsonStr.Count);

            foreach (ResourceFileInfo fileInfo in cfg.fileInfo)
            {
                ResInfo resInfo = new ResInfo();
                // Each file entry copies the bot id and config version of its bot, plus its own
                // type, URL, digest, size and resource version.
                resInfo.avcVersion = resInfos.avcVersion;
                resInfo.botId = cfg.botId;
                resInfo.resType = fileInfo.type;
                resInfo.resUrl = fileInfo.url;
                resInfo.zipFileMD5 = fileInfo.digest;
                resInfo.zipFileSize = fileInfo.size;
                resInfo.resVersion = fileInfo.resourceVersion;
                LogUtils.i(TAG, "resInfo---->" + resInfo);
                    // Entries are keyed by the file's type within one bot.
                    resInfos.infos.Add(fileInfo.type, resInfo);
                    totalSize += resInfo.zipFileSize;

            }
            mBotResInfos.Add(resInfos);
        }

        // Listeners receive the per-bot lists together with the combined download size.
        EventDispatcher.Instance.Dispatch("on_get_res", mBotResInfos, totalSize);
    }

    private void BeaconReport(string scene, string eventId, string[] sParams)
    {
        // Always reports under UniConfig.PAGE_APP, with an empty string in the third argument.
        PelneTroBridge.GetInstance().beaconReport(scene, UniConfig.PAGE_APP, string.Empty, eventId, sParams);
    }

    private void PlanB()
    {
        LogUtils.i(TAG, "download unity resource failed, ======exec PlanB()=======");
        // The single event used for car-mode fallback after failed requests or resource errors.
        EventDispatcher.Instance.Dispatch("on_offline_or_network_error");
    }
}
