using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Table resinfos: one row per bot, config version and resource type, with the package's
/// download and unzip state.
/// </summary>
public class BotResourceInfoCacheUtil
{
    private const String TAG = "BotResourceInfoCacheUtil";

    private static BotResourceInfoCacheUtil m_instance;

    private static object m_lockObj = new object();

    private BotResourceInfoCacheUtil()
    {
    }

    public static BotResourceInfoCacheUtil GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new BotResourceInfoCacheUtil();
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
            dbHandler.CreateTable<ResInfo>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called but db is not loaded yet.");
        }
    }

    /// <summary>
    /// The cached packages of the bot's config version, keyed by resource type, with their local
    /// states checked against the disk: a package stays unzipped (STATE_RES_UNZIPPED) only while
    /// its unzipped folder is there; otherwise it counts as downloaded (STATE_RES_DOWNLOADED)
    /// while its zip is there, and as not downloaded (STATE_RES_NONE) without it. Never null:
    /// with no cached package the result is empty and isLocalCached is false.
    /// </summary>
    public BotResInfos GetResInfos(int botId, int avcVersion)
    {
        BotResInfos infos = new BotResInfos();
        infos.botId = botId;
        infos.avcVersion = avcVersion;
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler == null)
        {
            LogUtils.e(TAG, "GetResInfos called but db is not loaded yet.");
            return infos;
        }
        List<ResInfo> rows = dbHandler.List<ResInfo>("botId=" + botId, "avcVersion=" + avcVersion);
        if (rows == null)
        {
            return infos;
        }
        foreach (ResInfo resInfo in rows)
        {
            bool unzipped = resInfo.resLocalState == (int)UniAvataResLocalState.UAVATA_RESLOCALSTATE_SUCC
                && !string.IsNullOrEmpty(resInfo.filePath) && Directory.Exists(resInfo.filePath);
            if (unzipped)
            {
                resInfo.resLocalState = BotResInfos.STATE_RES_UNZIPPED;
            }
            else if (!string.IsNullOrEmpty(resInfo.zipFilePath) && File.Exists(resInfo.zipFilePath))
            {
                resInfo.resLocalState = BotResInfos.STATE_RES_DOWNLOADED;
            }
            else
            {
                resInfo.resLocalState = BotResInfos.STATE_RES_NONE;
            }
            infos.infos[resInfo.resType] = resInfo;
        }
        infos.isLocalCached = infos.infos.Count > 0;
        LogUtils.i(TAG, "GetResInfos botId = " + botId + ", avcVersion = " + avcVersion + ", count = " + infos.infos.Count + ", full = " + infos.IsFullRes());
        return infos;
    }

    public void SaveResInfos(BotResInfos infos)
    {
        foreach (ResInfo resInfo in infos.infos.Values)
        {
            SaveResInfo(resInfo);
        }
    }

    /// <summary>
    /// Inserts the package, or replaces the row of the same bot, version and resource type. The
    /// server's list (a package with no zip on disk yet) takes the stored local state of the same
    /// package (same MD5), so saving the list does not undo a finished unzip.
    /// </summary>
    public void SaveResInfo(ResInfo resInfo)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler == null)
        {
            LogUtils.e(TAG, "SaveResInfo called but db is not loaded yet.");
            return;
        }
        string[] conds = { "botId=" + resInfo.botId, "avcVersion=" + resInfo.avcVersion, "resType=" + resInfo.resType };
        ResInfo stored = dbHandler.Select<ResInfo>(conds);
        if (stored != null)
        {
            if (resInfo.zipFilePath == null && resInfo.zipFileMD5 == stored.zipFileMD5)
                resInfo.resLocalState = stored.resLocalState;
            dbHandler.Update(resInfo, conds);
        }
        else
        {
            dbHandler.Insert(resInfo);
        }
    }

    /// <summary>
    /// The highest config version with cached packages for the bot, 0 when none (LoadingPanel reads 0
    /// as never downloaded and parses the bundled configs).
    /// </summary>
    public int GetLatestAvcVersion(int botId)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler == null)
        {
            LogUtils.e(TAG, "GetLatestAvcVersion called but db is not loaded yet.");
            return -1;
        }
        List<ResInfo> rows = dbHandler.List<ResInfo>("botId=" + botId);
        int version = 0;
        if (rows != null)
        {
            foreach (ResInfo row in rows)
            {
                version = Math.Max(version, row.avcVersion);
            }
        }
        return version;
    }
}
