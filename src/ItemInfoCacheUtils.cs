/*
 * Converts item JSON into ItemInfo records, upserts them into the shared database handle from
 * OrmSqliteScript, and reads them back through two in-memory caches. JsonToData builds the
 * records, and SaveItemResInfo writes them, keyed by itemId and belongToBotId. GetItemInfosByType
 * fills m_itemDic and m_itemDicBotId with one cached list per type. GetAllItemByBotId fills
 * m_allBotItemDic, which GetItemInfoById checks before it queries the database. When GetDb returns
 * null, each database method logs and returns nothing, null or an empty list, and ClearItemCache
 * empties all three caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using MiniJSON;
using System.Security.Cryptography;

public class ItemInfoCacheUtils
{

    private const String TAG = "abc-->unity--ItemInfoCacheUtils-> ";

    private static ItemInfoCacheUtils m_instance;

    private readonly String m_scheme = "URI=file:";

    private static object m_lockObj = new object();
    private static String mDbFullPath = String.Empty;

    /// <summary>
    /// Maps an item type to the last list loaded for it, while m_itemDicBotId records which bot
    /// that list was loaded for, so the two are always written and cleared together.
    /// </summary>
    private Dictionary<int, List<ItemInfo>> m_itemDic = new Dictionary<int, List<ItemInfo>>();
    private Dictionary<int, int> m_itemDicBotId = new Dictionary<int, int>();
    /// <summary>
    /// Per-bot lookup from itemId to ItemInfo, filled only by GetAllItemByBotId and read by
    /// GetItemInfoById.
    /// </summary>
    private Dictionary<int, Dictionary<int, ItemInfo>> m_allBotItemDic = new Dictionary<int, Dictionary<int, ItemInfo>>();

    private ItemInfoCacheUtils()
    {
        mDbFullPath = UniConfig.GetDbFullPath();
    }

    /// <summary>
    /// Creates the single instance on first use with double-checked locking: the outer null test
    /// skips the lock once the instance exists, and the inner test stops two threads that both
    /// passed the outer test from constructing it twice.
    /// </summary>
    public static ItemInfoCacheUtils GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new ItemInfoCacheUtils();
                }
            }
        }

        return m_instance;
    }

    public void CreateTable()
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            dbHandler.CreateTable<ItemInfo>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called but db is not laoded yet.");
        }
    }

    /// <summary>
    /// Expects a JSON object whose keys are numeric item ids and whose values are objects of item
    /// fields; Convert.ToInt32 throws FormatException on a non-numeric key. Each entry becomes one
    /// ItemInfo tagged with botId, and nothing is written to the database here.
    /// </summary>
    public ItemResInfo JsonToData(int botId, String itemJson)
    {
        ItemResInfo itemResInfo = new ItemResInfo();

        Dictionary<String, System.Object> dict = Json.Deserialize(itemJson) as Dictionary<String, System.Object>;
        foreach (KeyValuePair<String, System.Object> item in dict)
        {
            Dictionary<String, System.Object> itemDetail = item.Value as Dictionary<String, System.Object>;
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.belongToBotId = botId;
            itemInfo.itemId = Convert.ToInt32(item.Key);
            itemInfo.type = ExtendMethodUtil.GetStringValue(itemDetail, "type");
            itemInfo.typeName = ExtendMethodUtil.GetStringValue(itemDetail, "typeName");
            itemInfo.subType = ExtendMethodUtil.GetStringValue(itemDetail, "subType");
            itemInfo.subTypeName = ExtendMethodUtil.GetStringValue(itemDetail, "subTypeName");
            itemInfo.name = ExtendMethodUtil.GetStringValue(itemDetail, "name");
            itemInfo.description = ExtendMethodUtil.GetStringValue(itemDetail, "description");
            itemInfo.platform = (UniConfig.Platform)ExtendMethodUtil.GetIntValue(itemDetail, "platform");
            itemInfo.adaptBotId = ExtendMethodUtil.GetStringValue(itemDetail, "adaptBotIds");
            itemInfo.isNew = ExtendMethodUtil.GetBooleanValue(itemDetail, "isNew");
            itemInfo.isTop = ExtendMethodUtil.GetBooleanValue(itemDetail, "isTop");
            itemInfo.isVisible = ExtendMethodUtil.GetBooleanValue(itemDetail, "isVisible");
            itemInfo.score = ExtendMethodUtil.GetIntValue(itemDetail, "score");
            itemInfo.order = ExtendMethodUtil.GetIntValue(itemDetail, "order");
            itemInfo.needIntimacy = 0;
            // needIntimacy starts at 0 and is replaced by a hard-coded value for five specific
            // item ids, e.g. itemId 30108 gets 400; the JSON has no say in this field.
            if (itemInfo.itemId == 30101)
            {
                itemInfo.needIntimacy = 300;
            }
            if (itemInfo.itemId == 30102)
            {
                itemInfo.needIntimacy = 200;
            }
            if (itemInfo.itemId == 30107)
            {
                itemInfo.needIntimacy = 100;
            }
            if (itemInfo.itemId == 30108)
            {
                itemInfo.needIntimacy = 400;
            }
            if (itemInfo.itemId == 30109)
            {
                itemInfo.needIntimacy = 500;
            }
            itemInfo.adaptSceneIds = ExtendMethodUtil.GetStringValue(itemDetail, "adaptSceneId");
            itemInfo.adaptEffectIds = ExtendMethodUtil.GetStringValue(itemDetail, "adaptEffectId");
            // For itemId 70000, the adaptEffectId read from the JSON is discarded and replaced
            // with "-1".
            if (itemInfo.itemId == 70000)
            {
                itemInfo.adaptEffectIds = "-1";
            }
            itemInfo.abilityId = ExtendMethodUtil.GetStringValue(itemDetail, "abilityId");

            itemResInfo.itemInfos.Add(itemInfo);
        }
        return itemResInfo;
    }

    /// <summary>
    /// Upserts each item: a Select on itemId and belongToBotId decides between Update and Insert,
    /// so saving the same item twice leaves one row. The lookup uses the belongToBotId argument
    /// while Insert stores info as it is, so the argument has to match info.belongToBotId. The
    /// caches are not touched, so the cached getters keep returning earlier data until
    /// ClearItemCache runs.
    /// </summary>
    public void SaveItemResInfo(int belongToBotId, ItemResInfo itemResInfo)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<ItemInfo> infos = itemResInfo.itemInfos;
            foreach (ItemInfo info in infos)
            {
                ItemInfo itemInfo = dbHandler.Select<ItemInfo>("itemId=" + info.itemId, "belongToBotId=" + belongToBotId);
                if (itemInfo != null)
                {
                    dbHandler.Update(info, "itemId=" + info.itemId, "belongToBotId=" + belongToBotId);
                }
                else {
                    dbHandler.Insert(info);
                }
            }
        }
        else
        {
            LogUtils.e(TAG, "SaveItemResInfo called but db is not loaded yet.");
        }
    }

    /// <summary>
    /// Looks in the per-bot map filled by GetAllItemByBotId first and falls back to a database
    /// Select on a miss; the database result is returned without being added to the cache.
    /// </summary>
    public ItemInfo GetItemInfoById(int belongToBotId, int itemId)
    {
        ItemInfo result = null;

        Dictionary<int, ItemInfo> _curBotItemDic = null;
        m_allBotItemDic.TryGetValue(belongToBotId, out _curBotItemDic);
        if (_curBotItemDic != null)
        {
            if (_curBotItemDic.TryGetValue(itemId, out result))
            {
                return result;
            }
        }


        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            ItemInfo itemInfo = dbHandler.Select<ItemInfo>("itemId=" + itemId, "belongToBotId=" + belongToBotId);
            return itemInfo;
        }
        else
        {
            LogUtils.e(TAG, "GetItemInfoById called but db is not loaded yet.");
            return null;
        }
    }

    public void ClearItemCache()
    {
        m_itemDic.Clear();
        m_itemDicBotId.Clear();

        m_allBotItemDic.Clear();
    }

    /// <summary>
    /// Returns the cached list for a type only if it was loaded for the same bot. A request for
    /// another bot reloads from the database and overwrites the single cache slot for that type.
    /// The returned list is the cached instance itself, so changes a caller makes to it show up in
    /// later calls.
    /// </summary>
    public List<ItemInfo> GetItemInfosByType(int belongToBotId, int type)
    {
        List<ItemInfo> cache = null;
        int cachedBotId;
        if (m_itemDic.TryGetValue(type, out cache) && m_itemDicBotId.TryGetValue(type, out cachedBotId) && cachedBotId == belongToBotId)
        {
            return cache;
        }

        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<ItemInfo> itemInfos = dbHandler.List<ItemInfo>("type=" + type, "belongToBotId=" + belongToBotId);
            m_itemDic[type] = itemInfos;
            m_itemDicBotId[type] = belongToBotId;
            return m_itemDic[type];
        }
        else
        {
            LogUtils.e(TAG, "GetItemInfosByType called but db is not laoded yet.");
            return new List<ItemInfo>();
        }
    }

    /// <summary>
    /// Keeps only visible items whose adaptBotId is empty or contains the decimal text of botId
    /// anywhere, e.g. botId 5 with adaptBotId "3,5" passes. The result is a new list, so callers
    /// can change it without touching the cache.
    /// </summary>
    public List<ItemInfo> GetItemInfosByTypeAndBotId(int type, int botId)
    {
        List<ItemInfo> result = new List<ItemInfo>();
        List<ItemInfo> allInfo = this.GetItemInfosByType(botId, type);
        if (allInfo == null)
        {
            return result;
        }
        foreach (ItemInfo item in allInfo)
        {
            if (string.IsNullOrEmpty(item.adaptBotId) || item.adaptBotId.IndexOf(botId.ToString(), StringComparison.Ordinal) != -1)
            {
                if (item.isVisible)
                {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Loads every item of a bot into a map keyed by itemId, and a later row overwrites an earlier
    /// one with the same id. The early return happens only when a non-empty map is already cached,
    /// so a bot with no rows is queried again on every call.
    /// </summary>
    public void GetAllItemByBotId(int botId)
    {
        Dictionary<int, ItemInfo> _curBotItemDic = null;
        m_allBotItemDic.TryGetValue(botId, out _curBotItemDic);
        if (_curBotItemDic != null && _curBotItemDic.Count > 0)
        {
            return;
        }

        Dictionary<int, ItemInfo> allItemDic = new Dictionary<int, ItemInfo>();
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<ItemInfo> allItemList = dbHandler.List<ItemInfo>("belongToBotId=" + botId);

            if (allItemList == null)
            {
                LogUtils.i(TAG, "GetAllItemByBotId---->allItemList = null, botId = " + botId);
                return;
            }

            foreach (ItemInfo item in allItemList)
            {
                allItemDic[item.itemId] = item;
            }
            m_allBotItemDic[botId] = allItemDic;
        }
        else {
            LogUtils.e(TAG, "GetAllItemByBotId called but db is not laoded yet.");
        }

    }
}
