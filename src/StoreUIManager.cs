/*
 * Sends store requests (buying an item, buying an item for a given bot, using an item, setting
 * scene and effect) through NetworkManagerProxy with itself as the callback, then turns the
 * replies into local user-info updates, toasts and dispatched events. Most send methods read uid
 * and bot id from the data center's current UInfo, and every send method except the use request
 * raises "on_show_loading" first. The single-reply success callback and both failure callbacks
 * lower that flag. The success callback routes each reply by its type to one handler. Each handler
 * toasts or logs the server message when ret is non-zero; on zero it stores the returned
 * AvataUserInfo through UInfoUtils and dispatches an event. One lazily created instance is shared
 * by all callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using DG.Tweening;
using System.Timers;
using System.Security.Cryptography;
using Wup.Jce;
using UniNetWork;
using jce;


public class StoreUIManager : INetWorkCallback
{
    /// <summary>
    /// Prefix passed to every LogUtils call from this class.
    /// </summary>
    const string TAG = "abc Unity----->StoreUIManager ";
    private static StoreUIManager m_instance;
    private static object m_lockObj = new object();

    private StoreUIManager()
    {
    }

    /// <summary>
    /// Double-checked locking: the outer check skips the lock once the instance exists, and the
    /// inner check stops two threads that both passed the outer check from each creating an
    /// instance.
    /// </summary>
    public static StoreUIManager GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new StoreUIManager();
                }
            }
        }
        return m_instance;
    }

    /// <summary>
    /// Explicit interface implementation, so it is reachable only through an INetWorkCallback
    /// reference. The loading flag is lowered before the null check, so it also clears on an empty
    /// reply. The type checks are separate ifs, and a reply that matches none of them is ignored.
    /// </summary>
    void INetWorkCallback.OnSucceed(int seq, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response)
    {
        EventDispatcher.Instance.Dispatch<bool>("on_show_loading", false);
        if (response == null)
        {
            LogUtils.d(TAG, "response is null-->" + (response == null));
            return;
        }
        //购买道具
        if (response is AvataBuyPropResponse)
        {
            HandleBuyResp(response);
        }
        if (response is AvataUsePropResponse)
        {
            HandleUseResp(response);
        }

        if (response is SetAvataUserInfoResponse)
        {
            HandleSetSceneOrEffectResp(response);
        }
    }

    /// <summary>
    /// On failure this only logs and lowers the loading flag: no toast is shown and no buy, use or
    /// scene event is dispatched.
    /// </summary>
    public void OnFailed(int seq, int errorCode, JceStruct request, JceStruct response)
    {
        LogUtils.d(TAG, "错误！OnFailed--errorCode = " + errorCode);
        EventDispatcher.Instance.Dispatch<bool>("on_show_loading", false);
    }

    /// <summary>
    /// Batched replies are ignored here, and the loading flag is not touched.
    /// </summary>
    public void OnSucceed(int seq, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
    }

    public void OnFailed(int seq, int errorCode, List<KeyValuePair<JceStruct, JceStruct>> response)
    {
        LogUtils.d(TAG, "错误！OnFailed--errorCode = " + errorCode);
        EventDispatcher.Instance.Dispatch<bool>("on_show_loading", false);
    }

    /// <summary>
    /// The score travels as probValue. For example, probId 5, count 1 and score 100 give the item
    /// {propId 5, count 1, probValue 100} and the beacon parameters "100" and "5". Both beacons are
    /// sent before the request, so they are recorded even if the request later fails.
    /// </summary>
    public void SendBuyRequest(int probId, int count, int score, string probName)
    {

        EventDispatcher.Instance.Dispatch<bool>("on_show_loading", true);
        UInfo curUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        AvataBuyPropRequest request = new AvataBuyPropRequest();

        request.uid = curUInfo.GetUid();
        request.botId = curUInfo.GetBotId();
        AvataPropItem item = new AvataPropItem();
        item.propId = probId;
        item.count = count;
        item.probValue = score;
        item.probName = probName;
        request.item = item;
        BeaconReport(UniConfig.PAGE_CHARACTER_SCORE, "coin_use_number", new string[] { score.ToString() });
        BeaconReport(UniConfig.PAGE_CHARACTER_SHOP, "shop_item_buy", new string[] { probId.ToString() });
        LogUtils.d(TAG, "SendBuyRequest---itemId-->" + probId + ", count--->" + count + ", score--->" + score + ", probName--->" + probName +
            ", uid-->" + request.uid + ", botId-->" + request.botId);
        NetworkManagerProxy.sendRequest(request, this);

    }

    /// <summary>
    /// Same as SendBuyRequest except that the bot id comes from the caller instead of the current
    /// UInfo. The log text is identical, so logs do not show which of the two methods sent the
    /// request.
    /// </summary>
    public void SendBuyAbilityRequest(int botId, int probId, int count, int score, string probName)
    {
        EventDispatcher.Instance.Dispatch<bool>("on_show_loading", true);
        UInfo curUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        AvataBuyPropRequest request = new AvataBuyPropRequest();

        request.uid = curUInfo.GetUid();
        request.botId = botId;
        AvataPropItem item = new AvataPropItem();
        item.propId = probId;
        item.count = count;
        item.probValue = score;
        item.probName = probName;
        request.item = item;
        BeaconReport(UniConfig.PAGE_CHARACTER_SCORE, "coin_use_number", new string[] { score.ToString() });
        BeaconReport(UniConfig.PAGE_CHARACTER_SHOP, "shop_item_buy", new string[] { probId.ToString() });
        LogUtils.d(TAG, "SendBuyRequest---itemId-->" + probId + ", count--->" + count + ", score--->" + score + ", probName--->" + probName +
            ", uid-->" + request.uid + ", botId-->" + request.botId);
        NetworkManagerProxy.sendRequest(request, this);
    }

    /// <summary>
    /// The type guard repeats the dispatcher's check, so a direct call with the wrong reply type
    /// shows a generic server-error toast instead of throwing on the cast.
    /// </summary>
    private void HandleBuyResp(JceStruct response)
    {
        if (response == null || !(response is AvataBuyPropResponse))
        {
            LogUtils.d(TAG, "response is null or response is not AvataBuyPropResponse " + (response == null));
            PelneTroBridge.GetInstance().showToastLong("服务器返回错误！");
            return;
        }

        AvataBuyPropResponse rsp = (AvataBuyPropResponse)response;

        if (rsp.ret != 0)
        {
            LogUtils.e(TAG, "AvataBuyPropResponse返回不成功！！！" + rsp.msg);
            PelneTroBridge.GetInstance().showToastLong(rsp.msg);
            return;
        }
        // The server message is toasted on success as well as on failure.
        PelneTroBridge.GetInstance().showToastLong(rsp.msg);
        AvataUserIncome income = rsp.income;
        // On success, income and income.prop are dereferenced without checks, so both must be
        // present in a zero-ret reply.
        int propId = income.prop.propId;

        // User info is stored before "on_buy_prop" is dispatched. A score-type income (type 0)
        // additionally reports the score gained.
        UInfoUtils.UpdateAvataUserInfo(rsp.avataUserInfo, true);

        if (income.type == 0)//分数
        {
            BeaconReport(UniConfig.PAGE_CHARACTER_SCORE, "coin_get_number", new string[] { income.score.ToString() });

        }
        EventDispatcher.Instance.Dispatch<int, AvataUserIncome>("on_buy_prop", propId, income);
    }

    /// <summary>
    /// Every beacon uses UniConfig.PAGE_APP and an empty string as its fixed second and third
    /// arguments; only scene, event id and parameters vary.
    /// </summary>
    private void BeaconReport(string scene, string eventId, String[] sParams)
    {
        PelneTroBridge.GetInstance().beaconReport(scene, UniConfig.PAGE_APP, string.Empty, eventId, sParams);
    }

    /// <summary>
    /// Unlike the buy requests, this does not raise the loading flag, although OnSucceed still
    /// lowers it when the reply arrives. Only one beacon, "shop_item_use", is sent.
    /// </summary>
    public void SendUseRequest(int probId, int count, int score, string probName)
    {
        UInfo curUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        AvataUsePropRequest request = new AvataUsePropRequest();

        request.botId = curUInfo.GetBotId();
        request.uid = curUInfo.GetUid();
        AvataPropItem item = new AvataPropItem();
        item.propId = probId;
        item.count = count;
        item.probValue = score;
        item.probName = probName;
        request.item = item;
        BeaconReport(UniConfig.PAGE_CHARACTER_SHOP, "shop_item_use", new string[] { probId.ToString() });
        LogUtils.d(TAG, "SendUseRequest---itemId-->" + probId + ", count--->" + count + ", score--->" + score + ", probName--->" + probName +
            ", uid-->" + request.uid + ", botId-->" + request.botId);
        NetworkManagerProxy.sendRequest(request, this);
    }

    /// <summary>
    /// A null or wrongly typed reply returns silently here, without the toast that HandleBuyResp
    /// shows.
    /// </summary>
    private void HandleUseResp(JceStruct response)
    {
        if (response == null || !(response is AvataUsePropResponse))
        {
            LogUtils.d(TAG, "response is null or response is not AvataUsePropResponse " + (response == null));
            return;
        }

        AvataUsePropResponse rsp = (AvataUsePropResponse)response;

        if (rsp.ret != 0)
        {
            LogUtils.e(TAG, "AvataUsePropResponse返回不成功！！！" + rsp.msg);
            PelneTroBridge.GetInstance().showToastLong(rsp.msg);
            return;
        }
        AvataUserIncome usage = rsp.income;
        int itemId = usage.prop.propId;
        // A non-positive item id returns before the user info is stored, so the rest of that reply
        // is discarded.
        if (itemId <= 0)
        {
            LogUtils.e(TAG, "invaild itemId------->" + itemId);
            return;
        }

        //分享和解锁道具，都要啥都不返回，只提示信息
        ItemInfo info = ItemInfoCacheUtils.GetInstance().GetItemInfoById(rsp.avataUserInfo.lastUsedBotId, itemId);
        int type = 0;
        LogUtils.d(TAG, "use-->" + itemId + ", leftScore--->" + rsp.avataUserInfo.leftScore);

        // The item info is looked up by the reply's lastUsedBotId and item id and must be
        // non-null. If its type string does not parse as an integer, no toast or task report
        // happens, but the update and dispatch below still run. For example, type "4" gives a
        // toast plus SendRequest(27), type "2" gives only the toast, and type "3" gives neither
        // unless the item id is 40101.
        if (Int32.TryParse(info.type, out type))
        {
            if (type == 4 || type == 2 || itemId == 40101)
            {
                PelneTroBridge.GetInstance().showToastLong(rsp.msg);
            }
            if (type == 4)
            {
                ReportTaskActionManager.GetInstance().SendRequest(27);
            }
        }



        // Runs after the toast and the task report and before "on_use_prop", so listeners see the
        // stored info.
        UInfoUtils.UpdateAvataUserInfo(rsp.avataUserInfo, true);

        EventDispatcher.Instance.Dispatch<int, AvataUserIncome>("on_use_prop", itemId, usage);

    }


    //设置场景和效果的回包的后续处理
    private void HandleSetSceneOrEffectResp(JceStruct resp)
    {
        // A non-null reply of another type would throw at this cast; only the dispatcher's type
        // check keeps that from happening.
        SetAvataUserInfoResponse rsp = (SetAvataUserInfoResponse)resp;

        if (rsp == null)
        {
            LogUtils.i(TAG, "set scene or effect failed....");
            return;
        }

        // A non-zero ret is only logged; no toast is shown and no event is raised.
        if (rsp.ret == 0)
        {
            //以该处返回为准
            UInfo curUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            // These ids are read before UpdateAvataUserInfo runs, so the event carries what the
            // local UInfo returned at that moment, next to the server's new lastUsedSceneId and
            // lastUsedEffectId.
            string sceneStr = curUInfo.GetSceneId();
            string texiaoStr = curUInfo.GetEffectId();
            LogUtils.i(TAG, "set success-=======scene: " + rsp.avataUserInfo.lastUsedSceneId + "--effect: " + rsp.avataUserInfo.lastUsedEffectId);
            //设置场景只是为了在我的中间显示出来，一开始间值均是空，需要设置一下
            UInfoUtils.UpdateAvataUserInfo(rsp.avataUserInfo, true);
            EventDispatcher.Instance.Dispatch<AvataUserInfo, string, string>("on_set_scene_effect_success", rsp.avataUserInfo, sceneStr, texiaoStr);
        }
        else
        {
            LogUtils.i(TAG, "ret != 0----->" + rsp.msg);
        }
    }

    /// <summary>
    /// Sets bot, scene and effect together in one AvataUpdateValue; no uid is put on this request.
    /// The reply comes back to this instance, which is passed as the callback, and is handled by
    /// HandleSetSceneOrEffectResp.
    /// </summary>
    public void SendSetSceneAndEffectRequest(int botId, string sceneStr, string effectStr)
    {
        EventDispatcher.Instance.Dispatch<bool>("on_show_loading", true);
        SetAvataUserInfoRequest request = new SetAvataUserInfoRequest();


        AvataUpdateValue infoToUpdate = new AvataUpdateValue();

        infoToUpdate.lastUsedBotId = botId;
        infoToUpdate.lastUsedSceneId = sceneStr;
        infoToUpdate.lastUsedEffectId = effectStr;

        LogUtils.i(TAG, "Set scene or effect, scene-->" + sceneStr + ", effect-->" + effectStr + ", botId-->" + botId);

        request.updateValue = infoToUpdate;
        NetworkManagerProxy.sendRequest(request, this);
    }
}
