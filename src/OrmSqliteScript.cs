/*
 * Holds the single SQLite connection and the DbHandler built on it. WaitForDbReady starts a
 * coroutine that waits while a load is in progress and then calls SyncLoadDb. SyncLoadDb creates
 * the database file if needed, opens the connection and builds the DbHandler. IsDbReady reports
 * whether a load has succeeded, and GetDb is null until the first success. CloseDb clears both
 * flags and closes the connection, so a later load opens a new one.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections;
using System.IO;

using UnityEngine;

public class OrmSqliteScript
{
    private const string TAG = "OrmSqliteScript";

    /// <summary>
    /// Prefix of the connection string; the file path is appended to it.
    /// </summary>
    private const string DEFAULT_SCHEMA = "URI=file:";

    private static volatile OrmSqliteScript sInstance;

    public string m_DbName;
    private SqliteConnection m_DbConnection;
    /// <summary>
    /// True only while SyncLoadDb is opening the database.
    /// </summary>
    private bool IsLoading;
    /// <summary>
    /// Set on a successful load and cleared only by CloseDb.
    /// </summary>
    private bool IsLoadingFinished;
    private DbHandler m_DbHandler;

    private OrmSqliteScript()
    {

    }

    /// <summary>
    /// The second null check inside the lock keeps two threads from both creating an instance.
    /// </summary>
    public static OrmSqliteScript GetInstance()
    {
        if (sInstance == null)
        {
            lock (Type.GetType(TAG))
            {
                if (sInstance == null)
                {
                    sInstance = new OrmSqliteScript();
                }
            }
        }
        return sInstance;
    }

    public Coroutine WaitForDbReady()
    {
        LogUtils.i(TAG, "WaitForDbReady called..");
        // The path is taken from UniConfig once and reused by later calls.
        if (m_DbName == null)
        {
            m_DbName = UniConfig.GetDbFullPath();
        }
        return AssetItemCoroutineUtils.StartCoroutine(LoadDb(m_DbName));
    }

    private IEnumerator LoadDb(string dbPath)
    {
        // Yields one frame at a time while another load is running.
        while (!IsLoadingFinished && IsLoading)
        {
            yield return null;
        }
        SyncLoadDb(dbPath);
    }


    public void SyncLoadDb(string dbPath)
    {
        LogUtils.i(TAG, "-SyncLoadDb---" + IsLoadingFinished + "-----" + IsLoading);
        // Loads only once; after a failure IsLoading is reset, so waiting coroutines stop waiting
        // and a later call tries again.
        if (!IsLoadingFinished && !IsLoading)
        {
            // Milliseconds since the Unix epoch, used only to log how long the load took.
            TimeSpan cha = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            Int64 seconds = Convert.ToInt64(cha.TotalMilliseconds);

            LogUtils.i(TAG, "LoadDb >> enter.. dbPath--->" + dbPath);            
            LogUtils.i(TAG, "LoadDb >> start loading...");

            IsLoading = true;

            string dbConnectChema = string.Empty;
            dbConnectChema = DEFAULT_SCHEMA + dbPath;

            try
            {
                if (!File.Exists(dbPath))
                {
                    LogUtils.d(TAG, "Path is not exist " + dbConnectChema);
                    // Creates an empty database file so that Open finds one at dbPath.
                    SqliteConnection.CreateFile(dbPath);
                }
                m_DbConnection = new SqliteConnection(dbConnectChema);
                m_DbConnection.Open();
                m_DbHandler = new DbHandler(m_DbConnection);

                IsLoadingFinished = true;
                IsLoading = false;
                LogUtils.i(TAG, "LoadDb >> loading success!");
            }
            catch (Exception e)
            {
                // The connection is closed and IsLoadingFinished stays false, so IsDbReady keeps
                // reporting false.
                if (m_DbConnection != null)
                {
                    m_DbConnection.Close();
                }
                IsLoading = false;
                LogUtils.i(TAG, "LoadDb >> exception. e:" + e.Message);
            }
            cha = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0));
            Int64 currenttime = Convert.ToInt64(cha.TotalMilliseconds);
            LogUtils.i(TAG, "load db cost " + (currenttime - seconds) + "ms");
        }
    }

    public bool IsDbReady()
    {
        return IsLoadingFinished;
    }

    public DbHandler GetDb()
    {
        return m_DbHandler;
    }

    public void CloseDb()
    {
        LogUtils.i(TAG, "close db....");
        // Clearing both flags lets the next SyncLoadDb call run a full load again.
        IsLoadingFinished = false;
        IsLoading = false;
        if (m_DbConnection != null)
        {
            m_DbConnection.Close();
        }
    }    
}
