using System;
using System.Collections.Generic;
using jce;

/// <summary>
/// Static access to the one UInfo of the signed-in user (created here and handed to the scene's
/// PelnetroDataCenter) and the item checks built on it: the account update, the bound bots
/// and the red points of the main screen, the shop, the backpack and the roles.
/// </summary>
public static class UInfoUtils
{
    private const string TAG = "Unity--->UInfoUtils ";
    private static readonly object s_lock = new object();
    private static UInfo s_uInfo;

    public static UInfo GetUInfo()
    {
        lock (s_lock)
        {
            if (s_uInfo == null)
            {
                s_uInfo = new UInfo();
            }
            if (UASceneManager.self != null)
            {
                PelnetroDataCenter dataCenter = UASceneManager.self.GePelnetroDataCenter();
                if (dataCenter != null && dataCenter.GetUInfo() != s_uInfo)
                {
                    dataCenter.SetUInfo(s_uInfo);
                }
            }
            return s_uInfo;
        }
    }

    public static string GetUid()
    {
        return GetUInfo().GetUid();
    }

    public static int GetBotId()
    {
        return GetUInfo().GetBotId();
    }

    public static long GetScore()
    {
        return GetUInfo().GetScore();
    }

    public static long GetIntimacy()
    {
        return GetUInfo().GetIntimacy();
    }

    public static int GetFuDaiCount()
    {
        return GetUInfo().GetFuDaiCount();
    }

    public static int GetFuDaiTotalCount()
    {
        return GetUInfo().GetFuDaiTotalCount();
    }

    /// <summary>
    /// The bag entry of the item, or null when the bag has none.
    /// </summary>
    public static BagItemInfo GetMyItemInfoById(int itemId)
    {
        BagItemInfo info;
        GetUInfo().GetBagItemInfo().TryGetValue(itemId, out info);
        return info;
    }

    /// <summary>
    /// True when the bag holds at least one item of the dance type.
    /// </summary>
    public static bool HasDance()
    {
        return GetUInfo().GetBagItemInfoByType(UniConfig.ITEM_TYPE.DANCE).Count > 0;
    }

    public static bool IsDanceShoe(int itemId)
    {
        return itemId == UniConfig.DANCE_SHOE;
    }

    public static bool IsRose(int itemId)
    {
        return itemId == UniConfig.ROSE;
    }

    public static bool IsFuDai(int itemId)
    {
        return itemId == UniConfig.FU_DAI;
    }

    public static bool IsDesktopDaJi(int itemId)
    {
        return itemId == UniConfig.DESKTOP_DAJI;
    }

    /// <summary>
    /// The action name of the bot's own wallpaper scene, empty for other bots.
    /// </summary>
    public static string GetDefaultSceneByBotId(int botId)
    {
        switch (botId)
        {
            case 14004:
                return UniConfig.SCENE_DAJI_TAIKONG;
            case 14005:
                return UniConfig.SCENE_DAJI_NVPU;
            case 14007:
                return UniConfig.SCENE_JYJ;
            case 14008:
                return UniConfig.SCENE_NKLL;
        }
        return string.Empty;
    }

    /// <summary>
    /// Fills the one UInfo from the server's account state and tells the listeners with
    /// "on_update_account_info". The answer carries the whole bag, which replaces the local one.
    /// isUpdate false is the login, where the bot in use comes from the server; true is the
    /// answer to a buy, use or scene/effect change, which keeps the bot in use.
    /// </summary>
    public static void UpdateAvataUserInfo(AvataUserInfo info, bool isUpdate)
    {
        if (info == null)
        {
            LogUtils.e(TAG, "UpdateAvataUserInfo---> info is null, isUpdate = " + isUpdate);
            return;
        }
        UInfo uInfo = GetUInfo();
        if (!string.IsNullOrEmpty(info.uid))
        {
            uInfo.SetUid(info.uid);
        }
        uInfo.SetScore(info.leftScore);
        uInfo.SetIntimacy(info.intimacy);
        if (info.welfare != null)
        {
            uInfo.SetFuDaiCount(info.welfare.fudaiGotInWeek, info.welfare.fudaiTotalWeek);
        }
        uInfo.SetSceneId(info.lastUsedSceneId);
        uInfo.SetEffectId(info.lastUsedEffectId);

        if (!isUpdate)
        {
            // The same bot choice as for "on_update_botId": the car bot in the car build, and
            // 20004 stands for 14004 in the other builds.
            int botId = UniConfig.IsCar ? info.lastCarBotId : info.lastUsedBotId;
            if (!UniConfig.IsCar && botId == 20004)
            {
                botId = 14004;
            }
            if (botId > 0)
            {
                uInfo.SetBotId(botId);
            }
        }

        uInfo.ClearBagItem();
        if (info.propList != null)
        {
            foreach (AvataPropItem prop in info.propList)
            {
                BagItemInfo bi = new BagItemInfo();
                bi.itemId = prop.propId;
                bi.count = (int)prop.count;
                bi.score = prop.probValue;
                bi.name = prop.probName;
                bi.adaptBotIds = prop.adaptBotIds != null ? prop.adaptBotIds : new List<int>();
                uInfo.SetBagItemInfo(bi);
            }
        }

        LogUtils.i(TAG, "UpdateAvataUserInfo---> isUpdate = " + isUpdate + ", " + uInfo + ", score = " + uInfo.GetScore() +
            ", intimacy = " + uInfo.GetIntimacy() + ", bag count = " + uInfo.GetBagItemInfoList().Count);
        EventDispatcher.Instance.Dispatch("on_update_account_info");
    }

    /// <summary>
    /// True when the bot is bound to the user now or was bound before (the host's two lists):
    /// the role list shows such a role as active.
    /// </summary>
    public static bool HasRobot(int botId)
    {
        if (IsMyRobots(botId))
        {
            return true;
        }
        return PelneTroBridge.GetInstance().GetHistoryBotList().Contains(botId);
    }

    /// <summary>
    /// True when the bot is in the host's list of bots bound to the user. The list read is kept
    /// in UniConfig.BIND_ROBOT_LIST, which the host's change notice compares against.
    /// </summary>
    public static bool IsMyRobots(int botId)
    {
        return ReadBindingBotList().Contains(botId);
    }

    /// <summary>
    /// True when the user has at least one bound bot.
    /// </summary>
    public static bool HasBindRobot()
    {
        return ReadBindingBotList().Count > 0;
    }

    private static System.Collections.ArrayList ReadBindingBotList()
    {
        System.Collections.ArrayList list = PelneTroBridge.GetInstance().GetBindingBotList();
        UniConfig.BIND_ROBOT_LIST = list;
        return list;
    }

    /// <summary>
    /// True when the item is one of the bots' own wallpaper scenes and that scene is the one in
    /// use: the shop shows it as owned.
    /// </summary>
    public static bool IsDefaultScene(int itemId, string sceneId)
    {
        if (string.IsNullOrEmpty(sceneId))
        {
            return false;
        }
        string scene = string.Empty;
        if (itemId == UniConfig.SCNE_ITEM_ID_DAJI_TAIKONG)
        {
            scene = UniConfig.SCENE_DAJI_TAIKONG;
        }
        else if (itemId == UniConfig.SCNE_ITEM_ID_DAJI_NVPU)
        {
            scene = UniConfig.SCENE_DAJI_NVPU;
        }
        else if (itemId == UniConfig.SCNE_ITEM_ID_SNK)
        {
            scene = UniConfig.SCENE_JYJ;
        }
        return !string.IsNullOrEmpty(scene) && sceneId.IndexOf(scene, StringComparison.Ordinal) != -1;
    }

    /// <summary>
    /// The shop button: any of the shop's four tabs has a red point.
    /// </summary>
    public static bool NeedToShowRedPointInShopBtn()
    {
        return NeedToShowRedPointForShopTab((int)UniConfig.ITEM_TYPE.GIFT)
            || NeedToShowRedPointForShopTab((int)UniConfig.ITEM_TYPE.ITEM)
            || NeedToShowRedPointForShopTab((int)UniConfig.ITEM_TYPE.DANCE)
            || NeedToShowRedPointForShopTab((int)UniConfig.ITEM_TYPE.FUNCTION);
    }

    /// <summary>
    /// The backpack's item button: any of its tabs (gift, item, dance) has a red point.
    /// </summary>
    public static bool NeedToShowRedPointInWupinBtn()
    {
        return NeedToShowRedPointForWupin((int)UniConfig.ITEM_TYPE.GIFT)
            || NeedToShowRedPointForWupin((int)UniConfig.ITEM_TYPE.ITEM)
            || NeedToShowRedPointForWupin((int)UniConfig.ITEM_TYPE.DANCE);
    }

    /// <summary>
    /// The backpack's scene and effect button: either of its tabs has a red point.
    /// </summary>
    public static bool NeedToShowRedPointInTexiaoBtn()
    {
        return NeedToShowRedPointForTexiao((int)UniConfig.ITEM_TYPE.SCENE)
            || NeedToShowRedPointForTexiao((int)UniConfig.ITEM_TYPE.EFFECT);
    }

    /// <summary>
    /// A shop tab has a red point when one of its items shows one (StoreItem): the user's
    /// intimacy has reached the item's need (a need of 0 never counts) and the item was never
    /// tapped in the shop (no record from the shop, 3).
    /// </summary>
    public static bool NeedToShowRedPointForShopTab(int type)
    {
        UInfo uInfo = GetUInfo();
        int botId = uInfo.GetBotId();
        List<ItemInfo> items = ItemInfoCacheUtils.GetInstance().GetItemInfosByTypeAndBotId(type, botId);
        foreach (ItemInfo item in items)
        {
            if (item.needIntimacy == 0 || uInfo.GetIntimacy() < item.needIntimacy)
            {
                continue;
            }
            if (!ItemRedPointCacheUtils.GetInstance().HasRedPointRecord(item.itemId, uInfo.GetUid(), item.type, 3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A scene or effect tab of the backpack has a red point when one of the owned scenes or
    /// effects it lists (BagSceneEffectPanel) was never chosen there (no record from 2). The
    /// "no effect" entry 70000 and the bot's own scene never count.
    /// </summary>
    public static bool NeedToShowRedPointForTexiao(int type)
    {
        UInfo uInfo = GetUInfo();
        int botId = uInfo.GetBotId();
        string defaultScene = GetDefaultSceneByBotId(botId);
        List<ItemInfo> items = ItemInfoCacheUtils.GetInstance().GetItemInfosByTypeAndBotId(type, botId);
        foreach (KeyValuePair<int, BagItemInfo> kv in uInfo.GetBagItemInfoByType((UniConfig.ITEM_TYPE)type))
        {
            if (kv.Value.adaptBotIds == null || !kv.Value.adaptBotIds.Contains(botId))
            {
                continue;
            }
            ItemInfo item = FindItem(items, kv.Key);
            if (item == null || item.itemId == 70000 || string.Equals(defaultScene, item.adaptSceneIds))
            {
                continue;
            }
            if (!ItemRedPointCacheUtils.GetInstance().HasRedPointRecord(item.itemId, uInfo.GetUid(), item.type, 2))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// An item tab of the backpack has a red point when one of the owned items it lists
    /// (BagItemPanel) was never used there (no record from 1).
    /// </summary>
    public static bool NeedToShowRedPointForWupin(int type)
    {
        UInfo uInfo = GetUInfo();
        int botId = uInfo.GetBotId();
        List<ItemInfo> items = ItemInfoCacheUtils.GetInstance().GetItemInfosByTypeAndBotId(type, botId);
        foreach (KeyValuePair<int, BagItemInfo> kv in uInfo.GetBagItemInfoByType((UniConfig.ITEM_TYPE)type))
        {
            ItemInfo item = FindItem(items, kv.Key);
            if (item == null)
            {
                continue;
            }
            if (!ItemRedPointCacheUtils.GetInstance().HasRedPointRecord(item.itemId, uInfo.GetUid(), item.type, 1))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The role button: one of the active roles has a skill with a red point.
    /// </summary>
    public static bool NeedToShowAbilityRedPointForCharacterBtn()
    {
        foreach (BotSettingInfo info in RoleUIManager.GetInstance().GetBotInfoList())
        {
            if (info.isActive && CheckHasAbilityRedPointByBotId(info.botId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A skill of the bot shows a red point while it is marked new (showNew) and the user has
    /// not opened it yet (no AbilityRedPointInfo row for the user, bot and skill).
    /// </summary>
    public static bool NeedToShowAbilityRedPointByBotId(int botId, int abilityId)
    {
        AbilitySettingInfo setting = null;
        foreach (AbilitySettingInfo info in RoleUIManager.GetInstance().GetAilbityInfoByBotId(botId))
        {
            if (info.id == abilityId)
            {
                setting = info;
                break;
            }
        }
        if (setting == null || !setting.showNew)
        {
            return false;
        }
        List<AbilityRedPointInfo> seen = AbilityRedPointCacheUtils.GetInstance().GetAbilityRedPointInfoListByBotIdAndUId(botId, GetUid());
        if (seen != null)
        {
            foreach (AbilityRedPointInfo row in seen)
            {
                if (row.abilityId == abilityId)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// True when one of the bot's skills that the user owns shows a red point (RoleAbilityItem
    /// shows it only on owned skills).
    /// </summary>
    public static bool CheckHasAbilityRedPointByBotId(int botId)
    {
        UInfo uInfo = GetUInfo();
        foreach (AbilitySettingInfo info in RoleUIManager.GetInstance().GetAilbityInfoByBotId(botId))
        {
            if (info.id == 0)
            {
                continue;
            }
            ItemInfo item = RoleUIManager.GetInstance().GetItem(botId, info.id);
            if (item == null || !uInfo.HasItem(item.itemId))
            {
                continue;
            }
            if (NeedToShowAbilityRedPointByBotId(botId, info.id))
            {
                return true;
            }
        }
        return false;
    }

    private static ItemInfo FindItem(List<ItemInfo> items, int itemId)
    {
        foreach (ItemInfo item in items)
        {
            if (item.itemId == itemId)
            {
                return item;
            }
        }
        return null;
    }
}
