/*
 * Keeps wallpaper settings as a WallpaperInfo row in the shared database, reading and writing it
 * without any filter condition. SaveWallpaperInfo updates when Select finds an existing row and
 * inserts otherwise. GetWallpaperInfo returns whatever Select finds. When the database is not
 * loaded, both log and then do nothing or return null.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;
using MiniJSON;
using System.Security.Cryptography;

public class WallpaperCacheUtils
{

    private const String TAG = "abc-->unity--WallpaperCacheUtils-> ";

    private static WallpaperCacheUtils m_instance;

    private static object m_lockObj = new object();

    private WallpaperCacheUtils()
    {
    }

    public static WallpaperCacheUtils GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new WallpaperCacheUtils();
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
            dbHandler.CreateTable<WallpaperInfo>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called but db is not laoded yet.");
        }
    }

    /// <summary>
    /// newInfo.ToString() is logged before the database check, so newInfo must not be null. Neither
    /// the Select nor the Update carries a condition, so the table is treated as one record rather
    /// than as rows keyed by an id.
    /// </summary>
    public void SaveWallpaperInfo(WallpaperInfo newInfo)
    {
        LogUtils.i(TAG, "save wallpaperInfo-->" + newInfo.ToString());
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            WallpaperInfo oldInfo = dbHandler.Select<WallpaperInfo>();
            if (oldInfo != null)
            {
                dbHandler.Update(newInfo);
            }
            else { 
                dbHandler.Insert(newInfo);
            }
        }
        else
        {
            LogUtils.e(TAG, "WallpaperInfo called but db is not loaded yet.");
        }
    }

    public WallpaperInfo GetWallpaperInfo()
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            WallpaperInfo info = dbHandler.Select<WallpaperInfo>();
            LogUtils.i(TAG, "WallpaperInfo-->" + info);
            return info;
        }
        else
        {
            LogUtils.e(TAG, "WallpaperInfo called but db is not loaded yet.");
            return null;
        }
    }
}
