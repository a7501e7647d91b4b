/*
 * Tracks one AssetBundle load and passes its result to registered listeners. For ordinary assets,
 * StartLoadAsync or StartLoadSync reads the whole bundle and hands all its assets to each finish
 * callback. It then unloads the bundle with Unload(false) and clears the finish and progress
 * lists, so listeners must register before the load ends. For scenes, StartLoadSceneAsync opens
 * the bundle once, keeps it in mAssetBundle for later requests and reports the first scene path
 * together with a bot id. UnloadAllAsset releases the bundle, destroys the loaded assets and
 * empties every callback list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class AssetItem
{
    private const string TAG = "AssetItem ";

    /// <summary>
    /// Holds what finish callbacks receive: every asset in the bundle, or an empty array when the
    /// load failed.
    /// </summary>
    private Object[] mResGameObjects;

    private AssetBundleCreateRequest mAssetBundleCreateRequest;

    private AssetBundleRequest mAssetBundleRequest;

    private AssetBundle mAssetBundle;

    public List<Action<Object[]>> OnResLoadFinishList = new List<Action<Object[]>>();

    public List<Action<float>> OnResLoadingProgressList = new List<Action<float>>();

    public int resourceType;

    public bool isStart;

    public bool isLoadFinish;

    public bool isAsync = true;

    public string path = string.Empty;

    public int refCount;

    private WWW mWWW;

    /// <summary>
    /// 场景相关
    /// </summary>
    public List<Action<string, int>> OnSceneResLoadFinishList = new List<Action<string, int>>();

    public List<Action<float, int>> OnSceneResLoadingProgressList = new List<Action<float, int>>();

    /// <summary>
    /// Path of the first scene in the bundle, passed to scene finish callbacks; it is empty after a
    /// failed scene load.
    /// </summary>
    private string m_sceneName;

    /// <summary>
    /// Bot id of the latest scene request, so a reused bundle reports the new id with the same
    /// scene path.
    /// </summary>
    private int m_botId;

    /// <summary>
    /// Enumerator handed to AssetItemCoroutineUtils and kept so the running load can be stopped by
    /// reference.
    /// </summary>
    private IEnumerator mCoroutine;

    public AssetItem()
    {
    }

    public void StartLoadAsync(string abPath, string assetName, Type resType)
    {
        isLoadFinish = false;
        isStart = true;
        // With isAsync false, LoadRes starts nothing, which leaves isStart true and isLoadFinish
        // false.
        LoadRes(abPath, assetName, resType);
    }

    /// <summary>
    /// Blocks until the bundle is read and loads every asset in it; assetName and resType are not
    /// consulted here. A missing or unreadable file gives an empty array, so listeners are still
    /// called.
    /// </summary>
    public void StartLoadSync(string abPath, string assetName, Type resType)
    {
        mAssetBundle = AssetBundle.LoadFromFile(abPath);
        mResGameObjects = mAssetBundle != null ? mAssetBundle.LoadAllAssets() : new Object[0];

        SendFinishEvent();
    }

    /// <summary>
    /// Callbacks run before the bundle is unloaded, and Unload(false) keeps the delivered assets
    /// alive. Both callback lists are emptied afterward, so a second load on this item needs new
    /// registrations.
    /// </summary>
    public void SendFinishEvent()
    {
        LogUtils.i(TAG, "qmz debug unity --> SendFinishEvent OnResLoadFinishList.Count = " + OnResLoadFinishList.Count);
        // The loop reads Count on every pass, so a callback added during the loop is also called
        // in this round.
        for (int i = 0; i < OnResLoadFinishList.Count; i++)
        {
            if (OnResLoadFinishList[i] != null)
            {
                LogUtils.i(TAG, "qmz debug unity --> SendFinishEvent");
                OnResLoadFinishList[i](mResGameObjects);
            }
        }

        if (mAssetBundle != null)
        {
            LogUtils.i(TAG, "unload assetbundle--" + mAssetBundle.name);
            mAssetBundle.Unload(false);
        }

        isLoadFinish = true;
        ClearAll();
    }

    private void LoadRes(string abPath, string assetName, Type resType)
    {
        if (isAsync)
        {
            mCoroutine = LoadAssetBundle(abPath, assetName, resType);
            AssetItemCoroutineUtils.StartCoroutine(mCoroutine);
        }
    }

    /// <summary>
    /// Reports progress each frame until the bundle file is open, then loads all its assets
    /// asynchronously before notifying listeners.
    /// </summary>
    private IEnumerator LoadAssetBundle(string abPath, string assetName, Type resType)
    {
        LogUtils.i(TAG, "start load async, abPah = " + abPath + ", assetName = " + assetName + ", type = " +
                        resType.ToString());

        mAssetBundleCreateRequest = AssetBundle.LoadFromFileAsync(abPath);
        // Progress values come only from the bundle read, not from the asset load that follows.
        while (!mAssetBundleCreateRequest.isDone)
        {
            UpdateProgress(mAssetBundleCreateRequest.progress);
            yield return null;
        }

        yield return mAssetBundleCreateRequest;
        if (mAssetBundleCreateRequest != null && mAssetBundleCreateRequest.assetBundle)
        {
            mAssetBundle = mAssetBundleCreateRequest.assetBundle;
            mAssetBundleRequest = mAssetBundle.LoadAllAssetsAsync();
            yield return mAssetBundleRequest;

            mResGameObjects = mAssetBundleRequest.allAssets;

            LogUtils.i(TAG, "load end-->" + mResGameObjects.Length);

            // 全部接收后在释放包
            SendFinishEvent();

            mAssetBundleRequest = null;
            mAssetBundleCreateRequest = null;

            AssetItemCoroutineUtils.StopCoroutine(mCoroutine);
            mCoroutine = null;
        }
        else
        {
            // On failure listeners are notified with no assets.
            LogUtils.e(TAG, "abPath: " + abPath + ", assetName: " + assetName + " load failed!");
            mResGameObjects = new Object[0];
            SendFinishEvent();
            mAssetBundleCreateRequest = null;
            mCoroutine = null;
        }
    }


    //这个是为了加载场景相关的
    public void StartLoadSceneAsync(string abPath, string assetName, int botId)
    {
        isLoadFinish = false;
        isStart = true;
        LoadSceneRes(abPath, assetName, botId);
    }

    private void LoadSceneRes(string abPath, string assetName, int botId)
    {
        if (isAsync)
        {
            mCoroutine = LoadSceneAssetBundle(abPath, assetName, botId);
            AssetItemCoroutineUtils.StartCoroutine(mCoroutine);
        }
    }

    /// <summary>
    /// A bundle already held in mAssetBundle is reused and only its scene path is read again.
    /// Otherwise the file at abPath + "/" + assetName is opened, whereas LoadAssetBundle opens
    /// abPath directly.
    /// </summary>
    private IEnumerator LoadSceneAssetBundle(string abPath, string assetName, int botId)
    {
        m_botId = botId;
        LogUtils.i(TAG, "======load start========" + (mAssetBundle != null) + ", abPath-->" + abPath + ", botId--" +
                        botId);
        // 只需要特指的AB加载一次即可反复用
        if (mAssetBundle != null)
        {
            var sceneNames = mAssetBundle.GetAllScenePaths();
            if (sceneNames != null && sceneNames.Length > 0)
            {
                m_sceneName = mAssetBundle.GetAllScenePaths()[0];
            }

            yield return m_sceneName;
            SendSceneFinishEvent();

            AssetItemCoroutineUtils.StopCoroutine(mCoroutine);
            mCoroutine = null;
        }
        else
        {
            LogUtils.i(TAG, "scene----->" + abPath + "/" + assetName);
            // This request is a local variable, so scene loading leaves the field of the same name
            // untouched.
            AssetBundleCreateRequest mAssetBundleCreateRequest = AssetBundle.LoadFromFileAsync(abPath + "/" + assetName);
            // requestCompleted only logs, and completion is still detected by the isDone loop
            // below.
            mAssetBundleCreateRequest.completed += requestCompleted;
            while (!mAssetBundleCreateRequest.isDone)
            {
                UpdateSceneProgress(mAssetBundleCreateRequest.progress, botId);
                yield return null;
            }

            LogUtils.i(TAG, "======load end========" + botId);
            // One more report after the loop sends the final progress value, which the loop exits
            // before sending.
            UpdateSceneProgress(mAssetBundleCreateRequest.progress, botId);
            if (mAssetBundleCreateRequest != null && mAssetBundleCreateRequest.assetBundle)
            {
                mAssetBundle = mAssetBundleCreateRequest.assetBundle;
                var sceneNames = mAssetBundle.GetAllScenePaths();
                if (sceneNames != null && sceneNames.Length > 0)
                {
                    m_sceneName = mAssetBundle.GetAllScenePaths()[0];
                }

                LogUtils.i(TAG, "load sceneName---->" + m_sceneName);

                yield return m_sceneName;
                SendSceneFinishEvent();

                AssetItemCoroutineUtils.StopCoroutine(mCoroutine);
                mCoroutine = null;
            }
            else
            {
                LogUtils.e(TAG, "LoadSceneAssetBundle-->abPath: " + abPath + ", assetName: " + assetName + " load failed!");
                // On failure the listener is still called, with an empty scene path and this bot
                // id.
                m_sceneName = string.Empty;
                SendSceneFinishEvent();
                mCoroutine = null;
            }
        }
    }

    private void requestCompleted(AsyncOperation obj)
    {
        LogUtils.i(TAG, "requestCompleted--->" + obj.progress);
    }


    public void AddFinishCallback(Action<Object[]> finishCallback)
    {
        OnResLoadFinishList.Add(finishCallback);
    }

    public void RemoveFinishCallback(Action<Object[]> finishCallback)
    {
        if (finishCallback != null && OnResLoadFinishList.Contains(finishCallback))
        {
            OnResLoadFinishList.Remove(finishCallback);
        }
    }

    private void UpdateProgress(float progress)
    {
        for (int i = 0; i < OnResLoadingProgressList.Count; i++)
        {
            if (OnResLoadingProgressList[i] != null)
            {
                OnResLoadingProgressList[i](progress);
            }
        }
    }

    public void AddProgressCallback(Action<float> progressCallback)
    {
        OnResLoadingProgressList.Add(progressCallback);
    }

    public void RemoveProgressCallback(Action<float> progressCallback)
    {
        if (progressCallback != null && OnResLoadingProgressList.Contains(progressCallback))
        {
            OnResLoadingProgressList.Remove(progressCallback);
        }
    }

    /// <summary>
    /// scene相关的
    /// </summary>
    public void SendSceneFinishEvent()
    {
        // Unlike SendFinishEvent, this keeps the bundle open and the callbacks registered, which
        // lets a later StartLoadSceneAsync reuse mAssetBundle.
        LogUtils.i(TAG,
            "qmz debug unity --> SendSceneFinishEvent OnSceneResLoadFinishList.Count = " +
            OnSceneResLoadFinishList.Count);
        for (int i = 0; i < OnSceneResLoadFinishList.Count; i++)
        {
            if (OnSceneResLoadFinishList[i] != null)
            {
                LogUtils.i(TAG, "qmz debug unity --> SendSceneFinishEvent");
                OnSceneResLoadFinishList[i](m_sceneName, m_botId);
            }
        }

        isLoadFinish = true;
    }

    public void AddSceneFinishCallback(Action<string, int> finishCallback)
    {
        // 保证只有一个,这里是从配置去加载的,所以以最新的为准,同一张图的ab包加载不同的机器人将显示在同一个场景
        OnSceneResLoadFinishList.Clear();
        OnSceneResLoadFinishList.Add(finishCallback);
    }

    public void RemoveSceneFinishCallback(Action<string, int> finishCallback)
    {
        if (finishCallback != null && OnSceneResLoadFinishList.Contains(finishCallback))
        {
            OnSceneResLoadFinishList.Remove(finishCallback);
        }
    }

    private void UpdateSceneProgress(float progress, int botId)
    {
        for (int i = 0; i < OnSceneResLoadingProgressList.Count; i++)
        {
            if (OnSceneResLoadingProgressList[i] != null)
            {
                OnSceneResLoadingProgressList[i](progress, botId);
            }
        }
    }

    public void AddSceneProgressCallback(Action<float, int> progressCallback)
    {
        OnSceneResLoadingProgressList.Add(progressCallback);
    }

    public void RemoveSceneProgressCallback(Action<float, int> progressCallback)
    {
        if (progressCallback != null && OnSceneResLoadingProgressList.Contains(progressCallback))
        {
            OnSceneResLoadingProgressList.Remove(progressCallback);
        }
    }

    public void ClearSceneAll()
    {
        OnSceneResLoadFinishList.Clear();
        OnSceneResLoadingProgressList.Clear();
    }

    public void ClearAll()
    {
        OnResLoadFinishList.Clear();
        OnResLoadingProgressList.Clear();
    }

    /// <summary>
    /// flag is passed to AssetBundle.Unload, where true also unloads objects loaded from the
    /// bundle. The method then destroys each delivered asset itself and clears all four callback
    /// lists.
    /// </summary>
    public void UnloadAllAsset(bool flag = true)
    {
        if (mAssetBundle != null)
        {
            mAssetBundle.Unload(flag);
            Resources.UnloadAsset(mAssetBundle);
        }

        mAssetBundle = null;

        if (mResGameObjects != null)
        {
            for (int i = 0; i < mResGameObjects.Length; i++)
            {
                // GameObject.Destroy is the inherited Object.Destroy, so it applies to every asset
                // type in the array, not only GameObjects.
                GameObject.Destroy(mResGameObjects[i]);
            }
        }

        if (mAssetBundleCreateRequest != null)
        {
            mAssetBundleCreateRequest = null;
        }

        if (mAssetBundleRequest != null)
        {
            mAssetBundleRequest = null;
        }

        ClearAll();
        ClearSceneAll();


        // Forces a managed garbage collection right after the references are dropped.
        GC.Collect();
    }
}
