/*
 * Stores RedPointInfo rows, one per combination of item id, uid, type and fromWhere, through the
 * shared OrmSqliteScript database handle. SaveItemRedPoint inserts a combination only when no row
 * matches it yet, and HasRedPointRecord tests for one. GetAllRecordByType lists the item ids
 * recorded for a uid, type and fromWhere. Without a loaded database, each method logs and then
 * does nothing, returns false or returns an empty list.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MiniJSON;
using System.Security.Cryptography;

public class ItemRedPointCacheUtils
{
    private const String TAG = "abc-->unity--ItemRedPointCacheUtils-> ";

    private static ItemRedPointCacheUtils m_instance;

    private readonly String m_scheme = "URI=file:";

    private static object m_lockObj = new object();
    private static String mDbFullPath = String.Empty;

    private ItemRedPointCacheUtils()
    {
        mDbFullPath = UniConfig.GetDbFullPath();
    }

    public static ItemRedPointCacheUtils GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new ItemRedPointCacheUtils();
                }
            }
        }

        return m_instance;
    }

    /// <summary>
    /// Doubles each single quote so a string can sit inside a quoted SQL literal, e.g. it's becomes
    /// it''s; null stays null.
    /// </summary>
    private static String EscapeSql(String value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    public void CreateTable()
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            dbHandler.CreateTable<RedPointInfo>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called before db is loaded. will not execute!");
        }
    }

    /// <summary>
    /// Looks for a row with the same four values before saving, so repeated calls leave a single
    /// row. The numeric itemId and fromWhere are compared as quoted literals.
    /// </summary>
    public void SaveItemRedPoint(int itemId, String uid, String type, int fromWhere)
    {
        Boolean hasRow = false;
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<RedPointInfo> infos = dbHandler.List<RedPointInfo>("uid='" + EscapeSql(uid) + "'", "type='" + EscapeSql(type) + "'", "itemId='" + itemId + "'", "fromWhere='" + fromWhere + "'");
            hasRow = infos != null && infos.Count > 0;
            if (hasRow)
            {
                LogUtils.i(TAG, "has rows....");
                return;
            }
            RedPointInfo info = new RedPointInfo();
            info.itemId = itemId;
            info.uid = uid;
            info.type = type;
            info.fromWhere = fromWhere;
            dbHandler.Save(info);
        }
        else
        {
            LogUtils.e(TAG, "SaveItemRedPoint called before db is loaded. will not execute!");
        }
    }

    /// <summary>
    /// Runs the same four-field query as SaveItemRedPoint and reports whether any row matched; it
    /// returns false both when none match and when the database is not loaded.
    /// </summary>
    public Boolean HasRedPointRecord(int itemId, String uid, String type, int fromWhere)
    {
        Boolean hasRow = false;
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<RedPointInfo> infos = dbHandler.List<RedPointInfo>("uid='" + EscapeSql(uid) + "'", "type='" + EscapeSql(type) + "'", "itemId='" + itemId + "'", "fromWhere='" + fromWhere + "'");
            hasRow = infos != null && infos.Count > 0;
        }
        else
        {
            LogUtils.e(TAG, "HasRedPointRecord called before db is loaded. will not execute!");
        }
        return hasRow;

    }

    /// <summary>
    /// Collects itemId from every row that matches uid, type and fromWhere, in the order the
    /// handler returns them. type is an int here, but it is compared as a quoted literal, like the
    /// string type that SaveItemRedPoint stores.
    /// </summary>
    public List<int> GetAllRecordByType(String uid, int type, int fromWhere)
    {
        List<int> itemIds = new List<int>();
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<RedPointInfo> infos = dbHandler.List<RedPointInfo>("uid='" + EscapeSql(uid) + "'", "type='" + type + "'", "fromWhere='" + fromWhere + "'");
            if (infos != null && infos.Count > 0)
            {
                foreach (RedPointInfo info in infos)
                {
                    itemIds.Add(info.itemId);
                }
            }
        }
        else
        {
            LogUtils.e(TAG, "GetAllRecordByType called before db is loaded. will not execute!");
        }
        return itemIds;
    }
}
