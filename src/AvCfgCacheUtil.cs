using System;
using System.Collections.Generic;

/// <summary>
/// Table avcfginfo: the avatar config version (and its maxCount) last stored for each bot, one
/// row per bot.
/// </summary>
public class AvCfgCacheUtil
{
    private const String TAG = "AvCfgCacheUtil";

    private static AvCfgCacheUtil m_instance;

    private static object m_lockObj = new object();

    private AvCfgCacheUtil()
    {
    }

    public static AvCfgCacheUtil GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new AvCfgCacheUtil();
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
            dbHandler.CreateTable<BotResInfos>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called but db is not loaded yet.");
        }
    }

    /// <summary>
    /// The stored config version of the bot, -1 when none is stored or the db is not loaded.
    /// </summary>
    public int GetAvCfgVersion(int botId)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler == null)
        {
            LogUtils.e(TAG, "GetAvCfgVersion called but db is not loaded yet.");
            return -1;
        }
        List<BotResInfos> rows = dbHandler.List<BotResInfos>("botId=" + botId);
        int version = -1;
        if (rows != null)
        {
            foreach (BotResInfos row in rows)
            {
                version = Math.Max(version, row.avcVersion);
            }
        }
        return version;
    }

    /// <summary>
    /// Stores the bot's config version, replacing the bot's earlier row.
    /// </summary>
    public void SetAvCfg(BotResInfos infos)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler == null)
        {
            LogUtils.e(TAG, "SetAvCfg called but db is not loaded yet.");
            return;
        }
        string cond = "botId=" + infos.botId;
        if (dbHandler.Select<BotResInfos>(cond) != null)
        {
            dbHandler.Update(infos, cond);
        }
        else
        {
            dbHandler.Insert(infos);
        }
    }
}
