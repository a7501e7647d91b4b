/*
 * Keeps ability red-point records per user and bot in the local SQLite database through
 * OrmSqliteScript, behind a lazily created singleton. SaveAbilityRedPoint writes a row only when
 * none matches uId, botId and abilityId, then dispatches an update event. Reads fill the per-botId
 * cache and the per-user list on first use and answer from memory until ClearData empties both.
 * While the database is not loaded, each method logs an error and skips its work.
 */
using System.Collections.Generic;

/// <summary>
/// Ability red point cache utils.
/// </summary>
public class AbilityRedPointCacheUtils
{
    private const string TAG = "devA-->unity--AbilityRedPointCacheUtils-> ";
    private static AbilityRedPointCacheUtils m_instance;
    private readonly string m_scheme = "URI=file:";
    private List<AbilityRedPointInfo> m_allList = new List<AbilityRedPointInfo>();
    /// <summary>
    /// Filled by GetAbilityRedPointInfoListByBotIdAndUId and keyed by botId alone; the uId used
    /// when a list was first loaded is not part of the key.
    /// </summary>
    private Dictionary<int, List<AbilityRedPointInfo>> m_dic = new Dictionary<int, List<AbilityRedPointInfo>>();
    private static object m_lockObj = new object();
    private static string mDbFullPath = string.Empty;

    private AbilityRedPointCacheUtils()
    {
        mDbFullPath = UniConfig.GetDbFullPath();
    }
    public static AbilityRedPointCacheUtils GetInstance()
    {
        // double check lock.
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new AbilityRedPointCacheUtils();
                }
            }
        }
        return m_instance;
    }

    /// <summary>
    /// Doubles single quotes so text can sit inside a quoted SQL literal, e.g. a'b becomes a''b;
    /// null passes through.
    /// </summary>
    private static string EscapeSql(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    public void CreateTable()
    {
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            db.CreateTable<AbilityRedPointInfo>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called before db is loaded. will not execute!");
        }
    }

    public void SaveAbilityRedPoint(int abilityId, int botId, string uId)
    {
        bool hasRow = false;
        //使用本地数据库
        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            var records = db.List<AbilityRedPointInfo>(new string[] { "uId='" + EscapeSql(uId) + "'", "botId='" + botId +
                "'", "abilityId='" + abilityId + "'" });
            // A match means this red point is already recorded, so nothing is written, cached or
            // dispatched.
            hasRow = records != null && records.Count > 0;
            if (hasRow)
            {
                LogUtils.i(TAG, "has rows....");
                return;
            }

            var entity = new AbilityRedPointInfo()
            {
                abilityId = abilityId,
                botId = botId,
                uId = uId
            };

            db.Save(entity);

            // 先在内存列表中拼接，并更新字典对象
            var item = GetAbilityRedPointInfoInDic(abilityId, botId, uId);
            // The new row joins the cache only when this botId's list is already loaded and has no
            // entry with this abilityId; otherwise the next list read fetches it from the
            // database.
            if (item == null && m_dic.ContainsKey(botId))
            {
                m_dic[botId].Add(entity);
            }

            // 通知U3D Avatar功能
            EventDispatcher.Instance.Dispatch<int, int, string>("on_update_ability_red_point", abilityId, botId, uId);
        }
        else
        {
            LogUtils.e(TAG, "SaveAbilityRedPoint called before db is loaded. will not execute!");
        }
    }

    /// <summary>
    /// Searches the cached list for botId by abilityId only and returns null when the botId is not
    /// cached; a null list under the key is replaced by an empty one.
    /// </summary>
    private AbilityRedPointInfo GetAbilityRedPointInfoInDic(int abilityId, int botId, string uId)
    {
        List<AbilityRedPointInfo> arpList;
        if (m_dic.TryGetValue(botId, out arpList))
        {
            if (arpList == null)
            {
                m_dic[botId] = new List<AbilityRedPointInfo>();
                return null;
            }
            foreach (var item in arpList)
            {
                if (item.abilityId == abilityId)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public List<AbilityRedPointInfo> GetAbilityRedPointInfoListByBotIdAndUId(int botId, string uId)
    {
        List<AbilityRedPointInfo> arpList = new List<AbilityRedPointInfo>();
        // TryGetValue sets arpList to null when botId is absent, so if the database is not loaded
        // the method returns null rather than an empty list.
        if (m_dic.TryGetValue(botId, out arpList))
        {
            return arpList;
        }

        var db = OrmSqliteScript.GetInstance().GetDb();
        if (db != null)
        {
            arpList = db.List<AbilityRedPointInfo>(new string[] { "uId='" + EscapeSql(uId) + "'", "botId='" + botId + "'" });
            if (arpList != null && arpList.Count > 0)
            {
                m_dic[botId] = arpList;
            }
            else
            {
                m_dic[botId] = new List<AbilityRedPointInfo>();
            }
        }
        else
        {
            LogUtils.e(TAG, "GetAbilityRedPointInfoListByBotIdAndUId called before db is loaded. will not execute!");
        }
        return arpList;
    }

    public List<AbilityRedPointInfo> GetAllAbilityRedPointInfoList(string uId)
    {
        // An empty cache counts as not loaded, so a user with no rows hits the database on each
        // call; once filled, the list is returned for any uId passed.
        if (m_allList.Count > 0)
        {
            return m_allList;
        }
        else
        {
            var db = OrmSqliteScript.GetInstance().GetDb();
            if (db != null)
            {
                m_allList = db.List<AbilityRedPointInfo>(new string[] { "uId='" + EscapeSql(uId) + "'" });
            }
            else
            {
                LogUtils.e(TAG, "GetAbilityRedPointInfoListByBotIdAndUId called before db is loaded. will not execute!");
            }
            return m_allList;
        }
    }

    public void ClearData()
    {
        m_allList.Clear();
        m_dic.Clear();
    }
}
