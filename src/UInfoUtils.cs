using System;
using System.Collections.Generic;
using jce;

/// <summary>
/// Static access to the one UInfo of the signed-in user (created here and handed to the scene's
/// PelnetroDataCenter) and the item checks built on it. The account update and the red-point
/// queries belong to a later issue and still throw.
/// </summary>
public static class UInfoUtils
{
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

    public static void UpdateAvataUserInfo(AvataUserInfo info, bool isUpdate)
    {
        throw new NotImplementedException();
    }

    public static bool HasRobot(int botId)
    {
        throw new NotImplementedException();
    }

    public static bool IsMyRobots(int botId)
    {
        throw new NotImplementedException();
    }

    public static bool HasBindRobot()
    {
        throw new NotImplementedException();
    }

    public static bool IsDefaultScene(int itemId, string sceneId)
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowRedPointInShopBtn()
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowRedPointInWupinBtn()
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowRedPointInTexiaoBtn()
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowRedPointForShopTab(int type)
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowRedPointForTexiao(int type)
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowRedPointForWupin(int type)
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowAbilityRedPointForCharacterBtn()
    {
        throw new NotImplementedException();
    }

    public static bool NeedToShowAbilityRedPointByBotId(int botId, int abilityId)
    {
        throw new NotImplementedException();
    }

    public static bool CheckHasAbilityRedPointByBotId(int botId)
    {
        throw new NotImplementedException();
    }
}
