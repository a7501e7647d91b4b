/*
 * Keeps one cache of AssetItem loads keyed by path, so a repeated request attaches its callback to
 * the existing item instead of loading twice, and fires it at once if the item has already
 * finished. Scene bundles go into the same cache with resourceType 1, so RemoveSceneAssets can
 * pick them out. A separate path, LoadSceneAsync, loads one scene bundle in a coroutine on the
 * AssetItemCoroutineUtils host and keeps the bundle and the request's botId in fields. A newer
 * request changes that botId, and an older coroutine then drops its finish callback.
 * RemoveAllAssets also ends the scene coroutine through UnLoadSceneRes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 游戏基础资源管理器
/// </summary>
public class AssetManager
{
    private const string TAG = "AssetManager ";

    /// <summary>
    /// Guards the lazy creation in Instance so that concurrent first calls create only one manager.
    /// </summary>
    private static readonly object _syslock = new object();

    private static AssetManager mInstance;

    //缓存Asset
    private Dictionary<string, AssetItem> mAssetCache = new Dictionary<string, AssetItem>();

    /// <summary>
    /// The running scene-load coroutine, kept so UnLoadSceneRes can stop it.
    /// </summary>
    IEnumerator m_coroutine;
    /// <summary>
    /// Once set, later scene requests reuse this bundle and do not read the file again, whatever
    /// path they pass.
    /// </summary>
    AssetBundle m_sceneBundle;
    /// <summary>
    /// botId of the latest LoadSceneAsync request. Each coroutine compares its own botId with it
    /// after yielding.
    /// </summary>
    static int m_sceneBotId;

    private AssetManager()
    {
        
    }

    public static AssetManager Instance
    {
        get
        {
            lock (_syslock)
            {
                if (mInstance == null)
                {
                    mInstance = new AssetManager();
                }
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The cache key is bundle path plus asset name: abPath "a", abName "b" and assetName "c" give
    /// path "a/b" and key "a/b/c". A null or empty abPath falls back to the configured default.
    /// </summary>
    public void LoadAsset(string abName, string assetName, string abPath, Type resType, Action<UnityEngine.Object[]> finishCallback, Action<float> progressCallback = null, bool async = true)
    {
        if (string.IsNullOrEmpty(abPath))
        {
            abPath = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
        }
        string path = abPath + "/" + abName;
        // The file check is skipped for paths containing the streaming-assets flag. A missing file
        // only logs, and no callback is invoked.
        if (!path.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(path))
        {
            LogUtils.e(TAG, path + " is not exist......");
            return;
        }
        LogUtils.i(TAG, "load path-->" + path);

        AssetItem assetItem;
        string pathKey = path + "/" + assetName;
        LogUtils.i(TAG, "pathKey-->" + pathKey);
        if (mAssetCache.TryGetValue(pathKey, out assetItem))
        {
            LogUtils.i(TAG, pathKey + " exists, it's no need to download..");
            // On a cache hit only the finish callback is attached; this caller's progress callback
            // is ignored.
            assetItem.AddFinishCallback(finishCallback);
            LogUtils.i(TAG, "assetItem.isLoadFinish = " + assetItem.isLoadFinish);
            if (assetItem.isLoadFinish)
            {
                assetItem.SendFinishEvent();
            }
        }
        else
        {
            assetItem = new AssetItem();
            assetItem.isAsync = async;
            assetItem.path = pathKey;
            assetItem.AddProgressCallback(progressCallback);
            assetItem.AddFinishCallback(finishCallback);
            // The item is cached before loading starts, so a second request during the load finds
            // it and waits for the finish event instead of loading again.
            mAssetCache.Add(assetItem.path, assetItem);

            if (async)
            {
                assetItem.StartLoadAsync(path, assetName, resType);
            }
            else
            {
                assetItem.StartLoadSync(path, assetName, resType);
            }
        }
    }

    /// <summary>
    /// Unknown keys are ignored, and no file check is made.
    /// </summary>
    public void RemoveAsset(string abName, string assetName, string abPath)
    {
        if (string.IsNullOrEmpty(abPath))
        {
            abPath = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
        }
        string path = abPath + "/" + abName;

        AssetItem assetItem;
        // Uses the same key as LoadAsset: bundle path plus asset name.
        string pathKey = path + "/" + assetName;
        if (mAssetCache.TryGetValue(pathKey, out assetItem))
        {
            assetItem.ClearAll();
            mAssetCache.Remove(pathKey);
        }
    }

    /// <summary>
    /// Unloads every cached item before clearing the cache, then drops the scene bundle state.
    /// </summary>
    public void RemoveAllAssets()
    {
        LogUtils.i(TAG, "--RemoveAllAssets---");
        foreach (KeyValuePair<string, AssetItem> item in mAssetCache)
        {
            item.Value.UnloadAllAsset(true);
        }

        mAssetCache.Clear();

        UnLoadSceneRes();
    }
    /// <summary>
    /// Only scene items (resourceType 1) are removed. Keys are collected first because removing
    /// from a Dictionary while enumerating it throws.
    /// </summary>
    public void RemoveSceneAssets()
    {
        List<string> rmList = new List<string>();
        foreach (KeyValuePair<string, AssetItem> item in mAssetCache)
        {
            if (item.Value != null&&item.Value.resourceType==1)
            { 
                LogUtils.i(TAG, "RemoveSceneAssets=====>"+ item.Key);
                item.Value.UnloadAllAsset(true);
                rmList.Add(item.Key);
            }
        }

        for (int i = 0; i < rmList.Count; i++)
        {
            mAssetCache.Remove(rmList[i]);
        }

        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Scene items are keyed by the bundle path alone, without an asset name. The file check here
    /// has no streaming-assets exception.
    /// </summary>
    public void LoadSceneAsset(string abName, string abPath, int botId, Action<string, int> finishCallback, Action<float, int> progressCallback = null, bool async = true)
    {
        if (string.IsNullOrEmpty(abPath))
        {
            abPath = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
        }
        string path = abPath + "/" + abName;
        if (!File.Exists(path))
        {
            LogUtils.e(TAG, path + " is not exist......");
            return;
        }
        LogUtils.i(TAG, "load scene path-->" + path);
        LogUtils.i(TAG, "scene load botId--->" + botId);

        AssetItem assetItem;
        string pathKey = path;
        LogUtils.i(TAG, "scene pathKey-->" + pathKey);
        if (mAssetCache.TryGetValue(pathKey, out assetItem))
        {
            LogUtils.i(TAG, pathKey + " [scene] exists, it's no need to download..");
            assetItem.AddSceneFinishCallback(finishCallback);
            LogUtils.i(TAG, "[scene]assetItem.isLoadFinish = " + assetItem.isLoadFinish);
            if (assetItem.isLoadFinish)
            {
                assetItem.SendSceneFinishEvent();
            }
        }
        else
        {
            assetItem = new AssetItem();

            assetItem.isAsync = async;
            assetItem.path = pathKey;
            assetItem.resourceType = 1;
            assetItem.AddSceneProgressCallback(progressCallback);
            assetItem.AddSceneFinishCallback(finishCallback);
            mAssetCache.Add(assetItem.path, assetItem);

            if (async)
            {
                assetItem.StartLoadSceneAsync(abPath, abName, botId); 
            }
        }
    }
    /// <summary>
    /// The new botId is stored before the coroutine starts, so any older coroutine still waiting
    /// sees the mismatch. The previous coroutine reference is replaced, not stopped.
    /// </summary>
    public void LoadSceneAsync(int botId, string path, string assetBundleName, Action<float, int> OnLoadSceneABProgress, Action<string, int> OnLoadSceneABFinish)
        {
        m_sceneBotId = botId;
        m_coroutine = LoadSceneAssetBundle(botId, path, assetBundleName, OnLoadSceneABProgress, OnLoadSceneABFinish);
        AssetItemCoroutineUtils.StartCoroutine(m_coroutine);
    }
    /// <summary>
    /// The first branch reuses an already loaded bundle. The second branch loads the bundle from
    /// file and keeps it for later calls.
    /// </summary>
    IEnumerator LoadSceneAssetBundle(int botId, string abPath, string assetName,Action<float, int> OnLoadSceneABProgress, Action<string, int> OnLoadSceneABFinish)
    {
        LogUtils.i(TAG, "======load start========" + (m_sceneBundle != null) + ", abPath-->" + abPath + ", botId--" + botId);
        if (m_sceneBundle != null)
        {
            LogUtils.i(TAG, "=====not null======");
            string[] sceneNames = m_sceneBundle.GetAllScenePaths();
            string sceneName = string.Empty;
            if (sceneNames != null && sceneNames.Length > 0)
            {
                sceneName = m_sceneBundle.GetAllScenePaths()[0];
            }
            // Unity treats a yielded string as a one-frame wait, which gives a newer request a
            // frame to change m_sceneBotId before this one reports.
            yield return sceneName;
            if (m_sceneBotId != botId)
            {
                LogUtils.i(TAG, "wrong botId1111-->" + botId + ", m_sceneBotId-->"+ m_sceneBotId);
                yield break;
            }
            OnLoadSceneABFinish(sceneName, botId);
            // Clears m_coroutine so UnLoadSceneRes has nothing left to stop.
            AssetItemCoroutineUtils.StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
        else
        {
            LogUtils.i(TAG, "scene----->" + abPath + "/" + assetName);
            AssetBundleCreateRequest abcRequest = AssetBundle.LoadFromFileAsync(abPath + "/"+assetName);
            while (!abcRequest.isDone)
            {
                // Progress is reported every frame while loading and once more after completion.
                OnLoadSceneABProgress(abcRequest.progress, botId);
                yield return null;
            }
            LogUtils.i(TAG, "======load end========" + botId);
            OnLoadSceneABProgress(abcRequest.progress, botId);
            if (abcRequest != null && abcRequest.assetBundle)
            {
                m_sceneBundle = abcRequest.assetBundle;
                string[] sceneNames = m_sceneBundle.GetAllScenePaths();
                string sceneName = string.Empty;
                if (sceneNames != null && sceneNames.Length > 0)
                {
                    sceneName = m_sceneBundle.GetAllScenePaths()[0];
                }
                yield return sceneName;
                if (m_sceneBotId != botId)
                {
                    LogUtils.i(TAG, "wrong botId2222-->" + botId + ", m_sceneBotId-->" + m_sceneBotId);
                    yield break;
                }
                OnLoadSceneABFinish(sceneName, botId);
                AssetItemCoroutineUtils.StopCoroutine(m_coroutine);
                m_coroutine = null;
            }
            else
            {
                // On failure this only logs: the finish callback is never invoked and m_coroutine
                // stays set.
                LogUtils.e(TAG, "LoadSceneAssetBundle-->abPath: " + abPath + ", assetName: " + assetName + " load failed!");
            }
        }
    }
    /// <summary>
    /// Drops only the bundle reference, so the next scene request takes the file-loading branch.
    /// </summary>
    public void UnLoadSceneRes()
    {
        LogUtils.i(TAG, "--UnLoadSceneRes---");
        if (m_coroutine != null)
        {
            AssetItemCoroutineUtils.StopCoroutine(m_coroutine);
        }
        m_coroutine = null;
        if (m_sceneBundle != null)
        {
            m_sceneBundle = null;
        }
    }

    /// <summary>
    /// 加载StreamingAssets指定文件，不要路径后缀
    /// </summary>
    public string LoadSreamingtAssets(string folderName, string fileName)
    {
        // Builds streamingAssetsPath/folder/file and spins until the WWW request completes,
        // blocking the calling thread, then returns the response text.
        string full_path = string.Format("{0}/{1}/{2}", Application.streamingAssetsPath, folderName, fileName);
        LogUtils.i(TAG, "full_path = " + full_path);
        WWW www = new WWW(full_path);
        while (!www.isDone) { }
        string text = www.text;
        return text;
    }
}
