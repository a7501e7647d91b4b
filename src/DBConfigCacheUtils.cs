/*
 * Creates one shared instance on first request and uses it to ask the loaded database handle to
 * create the ConfigInfo table, logging an error instead of creating anything when no handle exists
 * yet.
 */
using System;

/// <summary>
/// Table config: key/value settings per bot and user (ConfigInfo rows).
/// </summary>
public class DBConfigCacheUtils
{
    private const String TAG = "DBConfigCacheUtils";

    private static DBConfigCacheUtils m_instance;

    private static object m_lockObj = new object();

    private DBConfigCacheUtils()
    {
    }

    public static DBConfigCacheUtils GetInstance()
    {
        // The outer check skips the lock once the instance exists; the inner check stops two
        // threads that both passed the outer check from each creating one.
        if (m_instance == null)
        {
            lock (m_lockObj)
            {
                if (m_instance == null)
                {
                    m_instance = new DBConfigCacheUtils();
                }
            }
        }

        return m_instance;
    }

    public void CreateTable()
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        // Calls made before the database is loaded create nothing, and nothing retries them.
        if (dbHandler != null)
        {
            dbHandler.CreateTable<ConfigInfo>();
        }
        else
        {
            LogUtils.e(TAG, "CreateTable called but db is not loaded yet.");
        }
    }
}
