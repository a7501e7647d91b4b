/*
 * Lazily created singleton that loads role and ability settings as JSON strings from
 * PelneTroBridge and caches the parsed lists. It then sends one avatar-resource request covering
 * every role and handles the network reply as its own callback. RequestRoleInfo starts the chain.
 * OnSucceed passes a matching response to HandleResourceResp, which rebuilds mBotResInfos and the
 * per-bot item lists in m_itemDic and then dispatches a red-point refresh event. Lookups such as
 * GetItem and GetBotResInfo return null until a reply has been handled. The bot list that getters
 * return is the same instance that sorting reorders.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleUIManager : UniNetWork.INetWorkCallback
{
    private const string TAG = "Unity--->RoleUIManager";

    private static RoleUIManager m_instance;

    /// <summary>
    /// Filled only by HandleResourceResp, with one entry for each config in the reply that has a
    /// non-null botConf and props list.
    /// </summary>
    private List<BotResInfos> mBotResInfos;
    private List<BotSettingInfo> mBotSettingInfoList;
    private List<AbilitySettingInfo> mAbilitySettingInfoList;

    /// <summary>
    /// The last raw settings string that parsed successfully. The parse methods compare against it
    /// to skip re-parsing unchanged input.
    /// </summary>
    private string mRoleJsonStr;
    private string mAbilityJsonStr;

    private int mClickBotId = 0;

    /// <summary>
    /// Item lists keyed by botId. Entries are overwritten per bot on each reply and never removed,
    /// so a bot missing from a later reply keeps its earlier list.
    /// </summary>
    private Dictionary<int, List<ItemInfo>> m_itemDic = new Dictionary<int, List<ItemInfo>>();

    private RoleUIManager()
    {
        LogUtils.d(TAG, "RoleUIManager invoke!");
        mBotResInfos = new List<BotResInfos>();
        mBotSettingInfoList = new List<BotSettingInfo>();
        mAbilitySettingInfoList = new List<AbilitySettingInfo>();
    }

    public static RoleUIManager GetInstance()
    {
        if (m_instance == null)
        {
            // Double-checked locking: the outer test avoids taking the lock once the instance
            // exists, and the inner test keeps two threads from both constructing it.
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new RoleUIManager();
                }
            }
        }
        return m_instance;
    }

    /// <summary> 根据botId拿到能力列表 </summary>
    public List<AbilitySettingInfo> GetAilbityInfoByBotId(int botId)
    {
        List<AbilitySettingInfo> listInfo = new List<AbilitySettingInfo>();
        foreach (AbilitySettingInfo info in mAbilitySettingInfoList)
        {
            // applyRole must be a plain integer string; int.Parse throws FormatException
            // otherwise, and that ends the whole lookup.
            if (info != null && int.Parse(info.applyRole) == botId)
            {
                listInfo.Add(info);
            }
        }

        return listInfo;
    }

    /// <summary> 更新角色是否激活状态 </summary>
    private void UpdateActiveInfoList()
    {
        foreach (BotSettingInfo info in mBotSettingInfoList)
        {
            // Must run before SortBotList, which moves entries with isActive false to the end.
            info.isActive = UInfoUtils.HasRobot(info.botId);

            LogUtils.d("Unity--->RoleUIManagerGetBotInfoList -> botid = " + info.botId + ", isActive = " + info.isActive);
        }
    }

    public List<BotSettingInfo> GetSortBotInfoList()
    {
        LogUtils.d(TAG, "GetBotInfoList invoke!");
        // Sorts mBotSettingInfoList in place and returns that same instance, so lists already
        // handed out by GetBotInfoList see the new order too.
        SortBotList();

        return mBotSettingInfoList;
    }

    ///<summary>拿到配置的所有角色信息</summary>
    public List<BotSettingInfo> GetBotInfoList()
    {
        LogUtils.d(TAG, "GetBotInfoList invoke!");
        return mBotSettingInfoList;
    }

    ///<summary>根据botId获取角色配置资源信息</summary>
    public BotResInfos GetBotResInfo(int botId)
    {
        foreach (BotResInfos item in mBotResInfos)
        {
            if (botId == item.botId)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary> 根据botId获取组件List </summary>
    private List<ItemInfo> GetAllItemInfoListByBotId(int botId)
    {
        if (m_itemDic.ContainsKey(botId))
        {
            return m_itemDic[botId];
        }

        return null;
    }

    ///<summary>拿组件信息</summary>
    public ItemInfo GetItem(int botId, int abilityId)
    {
        List<ItemInfo> itemList = GetAllItemInfoListByBotId(botId);
        if (itemList != null)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                ItemInfo item = itemList[i];

                int itemAbilityId;
                // A non-numeric abilityId becomes 0, so asking for ability 0 matches an item whose
                // abilityId is "0" or any other non-empty non-numeric text such as "x". Empty or
                // null abilityId never matches.
                if (int.TryParse(item.abilityId, out itemAbilityId) == false) itemAbilityId = 0;
                if (!string.IsNullOrEmpty(item.abilityId) && itemAbilityId == abilityId)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public void SetClickBotId(int botId)
    {
        mClickBotId = botId;
    }

    public int GetClickBotId()
    {
        return mClickBotId;
    }

    ///<summary>请求错误回调</summary>
    public void OnFailed(int seq, int errorCode, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response)
    {
        LogUtils.d(TAG, "错误！OnFailed--errorCode = " + errorCode);
    }

    public void OnFailed(int seq, int errorCode, List<KeyValuePair<Wup.Jce.JceStruct, Wup.Jce.JceStruct>> response)
    {
        //请求失败
        LogUtils.d(TAG, "错误！OnFailed--errorCode = " + errorCode);
    }

    ///<summary>请求成功回调</summary>
    public void OnSucceed(int seq, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response)
    {
        // A null response or any other response type takes the else branch and shows an error
        // toast.
        if (response is jce.UniAvataResourceResponse)
        {
            LogUtils.d(TAG, "=======UniAvataResourceResponse=======");
            HandleResourceResp(response);
        }
        else //失败
        {
            LogUtils.d(TAG, "response is null or response is not UniAvatarResourceResponse " + (response == null) + "isCar = " + UniConfig.IsCar);
            PelneTroBridge.GetInstance().showToastLong("服务器返回错误！");
        }
    }

    public void OnSucceed(int seq, List<KeyValuePair<Wup.Jce.JceStruct, Wup.Jce.JceStruct>> response)
    {
    }

    /// <summary>
    /// 发送角色信息列表请求 用于拿角色资源信息
    /// </summary>
    public void RequestRoleInfo()
    {
        // A failed ability parse is only logged, and the request still goes out using whatever
        // ability list was cached before.
        if (ParseAbilityInfoBySettingJson() == true)
        {
            LogUtils.i(TAG, "RequestRoleInfo ---> 解析能力池成功！");
        }
        else
        {
            LogUtils.w(TAG, "RequestRoleInfo ---> 解析能力池失败！");
        }

        if (ParseRoleInfoBySettingJson() == true)
        {
            LogUtils.i(TAG, "RequestRoleInfo ---> 解析角色信息成功！进行网络请求！");
        }
        else
        {
            LogUtils.w(TAG, "RequestRoleInfo ---> 解析角色信息失败！");
            // Without a role list there are no bots to request, so no network request is sent.
            return;
        }

        UpdateActiveInfoList();

        jce.UniAvataResourceRequest request = new jce.UniAvataResourceRequest();

        List<jce.UniAvataReqItem> items = new List<jce.UniAvataReqItem>();
        foreach (BotSettingInfo info in mBotSettingInfoList)
        {
            jce.UniAvataReqItem item = new jce.UniAvataReqItem();
            item.botId = info.botId;
            // The avatar version sent for each bot depends only on UniConfig.IsCar.
            if (UniConfig.IsCar)
            {
                item.uniAvatarVersion = 1;
            }
            else
            {
                item.uniAvatarVersion = 6;
            }
            items.Add(item);
            LogUtils.d(TAG, "sendRequest request.botId = " + item.botId + " request.uniAvatarVersion = " + item.uniAvatarVersion
                                                                                                                 + " request.botAvaCfgVersion = " + item.botAvaCfgVersion + " isCar = " + UniConfig.IsCar);

            // The same list is assigned on every pass. With no roles the loop body never runs and
            // request.items is left as constructed.
            request.items = items;
        }
        UniNetWork.NetworkManagerProxy.sendRequest(request, this);
    }

    /// <summary> 处理能力列表返回结果 </summary>
    private void HandleResourceResp(Wup.Jce.JceStruct response)
    {
        LogUtils.d(TAG, "HandleResourceResp ---> 解析后台返回的能力数据！");
        jce.UniAvataResourceResponse resp = (jce.UniAvataResourceResponse)response;

        // A non-zero ret or a null cfgList returns before the clear below, so the previous
        // resource data stays in place.
        if (resp.ret != 0)
        {
            LogUtils.e(TAG, "UniAvataResourceResponse返回不成功！！！" + resp.ret + "---" + resp.msg);
            return;
        }

        List<jce.UniAvataResourceCfg> cfgList = resp.cfgList;
        if (cfgList == null)
        {
            LogUtils.e(TAG, "UniAvataResourceResponse返回数据异常 cfgList = null");
            return;
        }

        mBotResInfos.Clear();
        for (int i = 0; i < cfgList.Count; i++)
        {
            jce.UniAvataResourceCfg config = cfgList[i];
            if (config == null)
            {
                LogUtils.e(TAG, "UniAvataResourceResponse返回数据异常 cfgList " + i + " is null");
                continue;
            }
            var info = new BotResInfos();
            info.botId = config.botId;

            jce.BotAvaConf botcfg = config.botConf;
            if (botcfg == null)
            {
                LogUtils.e(TAG, "UniAvataResourceResponse返回数据异常 cfgList " + i + " .conf = null");
                // Entries skipped here are left out of mBotResInfos. So is a bot skipped at the
                // props check below, because info is added only after its items are parsed.
                continue;
            }
            info.botConf = botcfg;
            info.avcVersion = botcfg.botAvaCfgVersion;
            info.maxCount = botcfg.priorityMax;

            List<string> propsJsonStr = botcfg.propsJsonStr;
            if (propsJsonStr == null)
            {
                LogUtils.e(TAG, "UniAvataResourceResponse返回数据异常 propsJsonStr = null, botId=" + info.botId);
                continue;
            }
            LogUtils.d(TAG, "botid = " + config.botId + ", props json cout = " + propsJsonStr.Count);
            List<ItemInfo> ItemInfoList = new List<ItemInfo>();
            foreach (string str in propsJsonStr)
            {
                LogUtils.d(TAG, "data botId: " + info.botId + " , item = " + str);
                ItemInfo itemInfo = ParseJson(str);

                ItemInfoList.Add(itemInfo);
            }

            // Indexer assignment replaces any earlier list for this bot; no duplicate-key
            // exception is raised.
            m_itemDic[config.botId] = ItemInfoList;

            mBotResInfos.Add(info);
        }

        //刷新红点
        EventDispatcher.Instance.Dispatch<int, int, string>("on_update_ability_red_point", 0, 0, null);
    }

    /// <summary> 解析组件数据 </summary>
    private ItemInfo ParseJson(string jsonStr)
    {

        Dictionary<string, object> jsonData = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
        ItemInfo item = new ItemInfo();
        item.itemId = ExtendMethodUtil.GetIntValue(jsonData, "probId");
        item.type = ExtendMethodUtil.GetStringValue(jsonData, "type");
        item.typeName = ExtendMethodUtil.GetStringValue(jsonData, "typeName");
        item.subType = ExtendMethodUtil.GetStringValue(jsonData, "subType");
        item.subTypeName = ExtendMethodUtil.GetStringValue(jsonData, "subTypeName");
        item.name = ExtendMethodUtil.GetStringValue(jsonData, "name");
        item.description = ExtendMethodUtil.GetStringValue(jsonData, "description");
        // The integer read from JSON is cast directly to the Platform enum, so an unknown number
        // becomes an unnamed enum value without an error.
        item.platform = (UniConfig.Platform)ExtendMethodUtil.GetIntValue(jsonData, "platform");
        item.adaptBotId = ExtendMethodUtil.GetStringValue(jsonData, "adaptBotIds");
        item.isNew = ExtendMethodUtil.GetBooleanValue(jsonData, "isNew");
        item.isTop = ExtendMethodUtil.GetBooleanValue(jsonData, "isTop");
        item.isVisible = ExtendMethodUtil.GetBooleanValue(jsonData, "isVisible");
        item.score = ExtendMethodUtil.GetIntValue(jsonData, "score");


        // Intimacy defaults to 0; five specific item ids get fixed thresholds that replace
        // anything in the JSON, for example item 30102 gets 200.
        item.needIntimacy = 0;
        if (item.itemId == 30101)
        {
            item.needIntimacy = 300;
        }
        if (item.itemId == 30102)
        {
            item.needIntimacy = 200;
        }
        if (item.itemId == 30107)
        {
            item.needIntimacy = 100;
        }
        if (item.itemId == 30108)
        {
            item.needIntimacy = 400;
        }
        if (item.itemId == 30109)
        {
            item.needIntimacy = 500;
        }



        item.adaptSceneIds = ExtendMethodUtil.GetStringValue(jsonData, "adaptSceneId");
        item.adaptEffectIds = ExtendMethodUtil.GetStringValue(jsonData, "adaptEffectId");


        // Two item ids have their scene list replaced by a fixed value after it was read from
        // JSON, so a server value for them is discarded.
        if (item.itemId == 61001)
        {
            item.adaptSceneIds = "scene_dajitaikong";
        }

        if (item.itemId == 61002)
        {
            item.adaptSceneIds = "scene_dajinvpu";
        }

        item.abilityId = ExtendMethodUtil.GetStringValue(jsonData, "abilityId");

        return item;
    }

    bool ParseRoleInfoBySettingJson()
    {
        string strRoleInfo = PelneTroBridge.GetInstance().GetRobotInfo(UniConfig.KEY_CONFIG_SETTING_ROLES);
        LogUtils.i(TAG, "strRoleInfo = " + strRoleInfo);

        //云端配置返回为空,不用再走下面的逻辑了
        if (string.IsNullOrEmpty(strRoleInfo))
        {
            PelneTroBridge.GetInstance().showToastLong("GetSetting ---> GetRobotInfo Roles 返回是空的");
            return false;
        }

        //两次云端返回的数据如果一样，那就不解析json了，直接走逻辑
        if (!string.IsNullOrEmpty(mRoleJsonStr) && mRoleJsonStr.Equals(strRoleInfo) && mBotSettingInfoList.Count > 0)
        {
            LogUtils.w(TAG, "same roleInfo config, don not prase json!!!");
            return true;
        }

        Dictionary<string, object> roleJsonData = MiniJSON.Json.Deserialize(strRoleInfo) as Dictionary<string, object>;

        //云端配置返回为空,不用再走下面的逻辑了
        if (roleJsonData == null)
        {
            LogUtils.e(TAG, "GetRobotInfo Roles 云端配置为空！！！");
            return false;
        }

        // Indexing requires the botlist key to be present; the null check below covers a key that
        // is present with a null value.
        List<object> botList = roleJsonData["botlist"] as List<object>;
        //云端配置的botlist为空，不用再走下面的逻辑了
        if (roleJsonData["botlist"] == null)
        {
            LogUtils.e(TAG, "GetRobotInfo Roles  云端配置有问题！！！botlist = null");
            return false;
        }

        LogUtils.d(TAG, "botlist.count = " + botList.Count);
        // The old list is cleared before the new entries are parsed; mRoleJsonStr changes only
        // after every entry has been added.
        mBotSettingInfoList.Clear();
        for (int i = 0; i < botList.Count; i++)
        {
            Dictionary<string, object> botInfo = botList[i] as Dictionary<string, object>;
            BotSettingInfo info = new BotSettingInfo()
            {
                botId = int.Parse(botInfo["botId"].ToString()),
                url = botInfo["roleUrl"].ToString(),
                urlLock = botInfo["roleUrlLock"].ToString(),
                detailUrl = botInfo["roleDetailUrl"].ToString(),
                detailUrlLock = botInfo["roleDetailUrlLock"].ToString(),
                nickName = botInfo["nickName"].ToString(),
                resName = botInfo["resName"].ToString()
            };

            mBotSettingInfoList.Add(info);
        }
        mRoleJsonStr = strRoleInfo;
        return true;
    }

    bool ParseAbilityInfoBySettingJson()
    {
        string strAbilityInfo = PelneTroBridge.GetInstance().GetRobotInfo(UniConfig.KEY_CONFIG_SETTING_ABILITY);
        LogUtils.i(TAG, "strAbilityInfo = " + strAbilityInfo);
        //云端配置返回为空,不用再走下面的逻辑了
        if (string.IsNullOrEmpty(strAbilityInfo))
        {
            PelneTroBridge.GetInstance().showToastLong("GetSetting ---> GetRobotInfo Ability 返回是空的");
            return false;
        }

        //两次云端返回的数据如果一样，那就不解析json了，直接走逻辑
        if (!string.IsNullOrEmpty(mAbilityJsonStr) && mAbilityJsonStr.Equals(strAbilityInfo) && mAbilitySettingInfoList.Count > 0)
        {
            LogUtils.w(TAG, "same roleInfo config, don not prase json!!!");
            return true;
        }

        Dictionary<string, object> abilityJsonData = MiniJSON.Json.Deserialize(strAbilityInfo) as Dictionary<string, object>;

        //云端配置返回为空,不用再走下面的逻辑了
        if (abilityJsonData == null)
        {
            LogUtils.e(TAG, "GetRobotInfo Abiltiy 云端配置为空！！！");
            return false;
        }

        List<object> abilitylist = abilityJsonData["abilitylist"] as List<object>;
        //云端配置的abilitylist为空，不用再走下面的逻辑了
        if (abilityJsonData["abilitylist"] == null)
        {
            LogUtils.e(TAG, "GetRobotInfo Abiltiy  云端配置有问题！！！abilitylist = null");
            return false;
        }

        LogUtils.d(TAG, "abilitylist.count = " + abilitylist.Count);
        mAbilitySettingInfoList.Clear();
        for (int i = 0; i < abilitylist.Count; i++)
        {
            Dictionary<string, object> abilityInfo = abilitylist[i] as Dictionary<string, object>;
            AbilitySettingInfo info = new AbilitySettingInfo()
            {
                id = int.Parse(abilityInfo["id"].ToString()),
                sortId = int.Parse(abilityInfo["sortId"].ToString()),
                name = abilityInfo["name"].ToString(),
                condition = abilityInfo["condition"].ToString(),
                url = abilityInfo["url"].ToString(),
                applyRole = abilityInfo["applyRole"].ToString(),
                showNew = int.Parse(abilityInfo["showNew"].ToString()) == 1 ? true : false,
                desc = abilityInfo["desc"].ToString(),
                detaillUrl = abilityInfo["detaillUrl"].ToString(),
            };

            mAbilitySettingInfoList.Add(info);
        }
        mAbilityJsonStr = strAbilityInfo;
        return true;
    }

    void SortBotList()
    {
        // Zero or one entry is already in order.
        if (mBotSettingInfoList.Count < 2)
        {
            return;
        }
        // First orders by ascending botId, then the loop moves inactive bots to the end while
        // keeping their ascending order. Example: 1 inactive, 2 active, 3 inactive becomes 2, 1,
        // 3.
        mBotSettingInfoList.Sort((x, y) =>
        {
            return x.botId.CompareTo(y.botId);
        });

        List<BotSettingInfo> list = new List<BotSettingInfo>();
        for (int i = 0; i < mBotSettingInfoList.Count; i++)
        {
            BotSettingInfo info = mBotSettingInfoList[i];
            if (!info.isActive)
            {
                LogUtils.d("Unity--->RoleUIManagerdisActive, botid = " + info.botId);
                list.Add(info);
                mBotSettingInfoList.Remove(info);
                // Removing at index i shifts the next entry into slot i, so the index steps back
                // to examine it.
                i--;
            }
        }
        mBotSettingInfoList.AddRange(list);
    }

    /// <summary>初始化测试数据 botId 14004-14008</summary>
    private void initTestData()
    {
        // Appends four fixed entries, all inactive, without clearing the list first, in the order
        // 14004, 14008, 14005, 14007.
        LogUtils.d(TAG, "initTestData invoke!");
        BotSettingInfo fairyInfo = new BotSettingInfo()
        {
            botId = 14004,
            url = "http://cdn.example/res/uniavatar/invalidName_starry@2x.png",
            urlLock = "http://cdn.example/res/uniavatar/invalidName_starry_dis@2x.png",
            detailUrl = "http://cdn.example/res/uniavatar/starrydaji@2x.png",
            detailUrlLock = "http://cdn.example/res/uniavatar/starrydajiLock@2x.png",
            nickName = "Starry Daji",
            isActive = false,
            resName = "starrydaji@2x"
        };
        BotSettingInfo roboInfo = new BotSettingInfo()
        {
            botId = 14005,
            url = "http://cdn.example/res/uniavatar/invalidName_maid@2x.png",
            urlLock = "http://cdn.example/res/uniavatar/invalidName_maid_dis@2x.png",
            detailUrl = "http://cdn.example/res/uniavatar/maiddaji@2x.png",
            detailUrlLock = "http://cdn.example/res/uniavatar/maiddajiLock@2x.png",
            nickName = "Maid Daji",
            isActive = false,
            resName = "maiddaji@2x"
        };
        BotSettingInfo fengxuejinaInfo = new BotSettingInfo()
        {
            botId = 14007,
            url = "http://cdn.example/res/uniavatar/invalidName_ukyo@2x.png",
            urlLock = "http://cdn.example/res/uniavatar/invalidName_ukyo_dis@2x.png",
            detailUrl = "http://cdn.example/res/uniavatar/ukyo@2x.png",
            detailUrlLock = "http://cdn.example/res/uniavatar/ukyoLock@2x.png",
            nickName = "Tachibana Ukyo",
            isActive = false,
            resName = "ukyo@2x"
        };
        BotSettingInfo nanoljInfo = new BotSettingInfo()
        {
            botId = 14008,
            url = "http://cdn.example/res/uniavatar/invalidName_ruru@2x.png",
            urlLock = "http://cdn.example/res/uniavatar/invalidName_ruru_dis@2x.png",
            detailUrl = "http://cdn.example/res/uniavatar/nakoruru@2x.png",
            detailUrlLock = "http://cdn.example/res/uniavatar/nakoruruLock@2x.png",
            nickName = "Nakoruru",
            isActive = false,
            resName = "nakoruru@2x"
        };


        mBotSettingInfoList.Add(fairyInfo);
        mBotSettingInfoList.Add(nanoljInfo);
        mBotSettingInfoList.Add(roboInfo);
        mBotSettingInfoList.Add(fengxuejinaInfo);
    }

    /// <summary> 获取资源小图 </summary>
    public string GetResPngFullName(bool isDetailPage, bool isLock, string name)
    {
        // Builds a resource path from a prefix, the name and an optional suffix, for example true,
        // true, "x" gives "UI/role/detail_x_lock" and false, false, "x" gives "UI/role/switch_x".
        string tempName = string.Empty;
        if (isDetailPage)
        {
            tempName = "detail_" + name;
        }
        else
        {
            tempName = "switch_" + name;
        }

        if (isLock)
        {
            tempName += "_lock";
        }

        tempName = "UI/role/" + tempName;
        return tempName;
    }

    /// <summary>
    /// Static field initializers run before the first static method call, so GetInstance always has
    /// this lock object.
    /// </summary>
    private static object m_lockObj = new object();
}
