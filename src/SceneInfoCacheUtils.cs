/*
 * Stores and reads SceneInfo rows through the shared OrmSqliteScript handle, identifying a scene
 * by its sceneNameAlias together with its avcVersion. SaveSceneInfo upserts one row on that pair,
 * and SaveSceneInfos applies it to every entry of a SceneInfos collection. The getters return a
 * single scene, the default scene or all scenes of a version. When the database is not loaded,
 * each method logs and then returns null, an empty collection or nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

public class SceneInfoCacheUtils {
    private const String TAG = "SceneInfoCacheUtils";
    private static SceneInfoCacheUtils mInstance = null;
    private static String dbFullPath;

    private SceneInfoCacheUtils()
    {
        dbFullPath = UniConfig.GetDbFullPath();
    }

    /// <summary>
    /// Creates the single instance on first use and tests for null again inside the lock, so two
    /// threads that both passed the first test cannot both construct it.
    /// </summary>
    public static SceneInfoCacheUtils GetInstance()
    {
        if (mInstance == null)
        {
            lock (Type.GetType(TAG))
            {
                if (mInstance == null)
                {
                    mInstance = new SceneInfoCacheUtils();
                }
            }
        }
        return mInstance;
    }

    /// <summary>
    /// Doubles each single quote so the alias can be placed inside a quoted SQL literal; null stays
    /// null.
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
            dbHandler.CreateTable<SceneInfo>();
        }
        else {
            LogUtils.e(TAG, "CreateTable called before db is loaded. will not execute!");
        }
    }

    public SceneInfo GetSceneInfo(String sceneNameAlias, int avcVersion)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            SceneInfo sceneInfo = dbHandler.Select<SceneInfo>("sceneNameAlias = '" + EscapeSql(sceneNameAlias) + "'", "avcVersion = "+avcVersion);
            return sceneInfo;
        }
        else
        {
            LogUtils.e(TAG, "GetSceneInfo called before db is loaded. will not execute!");
            return null;
        }
    }

    /// <summary>
    /// Builds a dictionary keyed by sceneNameAlias from every row of the version, and
    /// Dictionary.Add throws ArgumentException if two rows share an alias. The collection comes
    /// back empty when nothing matches or the database is not loaded.
    /// </summary>
    public SceneInfos GetSceneInfos(int avcVersion)
    {
        SceneInfos sceneInfos = new SceneInfos();
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            List<SceneInfo> info = dbHandler.List<SceneInfo>("avcVersion = " + avcVersion);
            if (info != null && info.Count > 0)
            {
                foreach (SceneInfo item in info)
                {
                    sceneInfos.infos.Add(item.sceneNameAlias, item);
                }
            }
        }
        else {
            LogUtils.e(TAG, "GetSceneInfos called before db is loaded. will not execute!");
        }
        return sceneInfos;
    }

    /// <summary>
    /// A Select on alias and version chooses between Update and Insert, so saving the same scene
    /// twice leaves one row per alias and version.
    /// </summary>
    public void SaveSceneInfo(SceneInfo sceneInfo)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            SceneInfo info = dbHandler.Select<SceneInfo>("sceneNameAlias = '" + EscapeSql(sceneInfo.sceneNameAlias) + "'", "avcVersion = " + sceneInfo.avcVersion);
            if (info != null)
            {
                dbHandler.Update(sceneInfo, "sceneNameAlias = '" + EscapeSql(sceneInfo.sceneNameAlias) + "'", "avcVersion = " + sceneInfo.avcVersion);
            }
            else
            {
                dbHandler.Insert(sceneInfo);
            }
        }
        else {
            LogUtils.e(TAG, "SaveSceneInfo called before db is loaded. will not execute!");
        }
    }

    /// <summary>
    /// Saves each entry separately, so each one does its own Select followed by an Update or
    /// Insert.
    /// </summary>
    public void SaveSceneInfos(SceneInfos sceneInfos)
    {
        foreach (SceneInfo sceneInfo in sceneInfos.infos.Values)
        {
            SaveSceneInfo(sceneInfo);
        }
    }

    /// <summary>
    /// Returns the row flagged isDefault = 1 for the given version, or whatever Select yields when
    /// there is none.
    /// </summary>
    public SceneInfo GetDefaultSceneInfo(int avcVersion)
    {
        DbHandler dbHandler = OrmSqliteScript.GetInstance().GetDb();
        if (dbHandler != null)
        {
            SceneInfo rs = dbHandler.Select<SceneInfo>("isDefault = " + 1, "avcVersion = " + avcVersion);
            return rs;
        }
        else
        {
            LogUtils.e(TAG, "GetDefaultSceneInfo called before db is loaded. will not execute!");
            return null;
        }
    }
}
