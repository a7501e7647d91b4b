/*
 * Loads animation clips, audio clips, prefabs, ScriptableObjects, materials and scene paths from
 * AssetBundle files on disk. Most calls are synchronous, and two coroutines cover async loading.
 * The clip, prefab and scene loaders keep opened bundles in the static mNeedToUnloadAB, so a later
 * call reuses an open bundle instead of reading the file again. These entries are keyed by full
 * path, except in LoadSceneSync, which uses the bundle name. Loaded clips are cached per bundle
 * and asset until UnloadAllAB closes every cached bundle and destroys the cached clips. The
 * ScriptableObject and material loaders open and unload their own bundle on each call.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class AssetBundleLoader
{
    public interface ICallBack
    {
        void OnGameObjectLoad(GameObject prefab);
    }

    /// <summary>
    /// Receives the opened bundle together with the loaded prefab, so the caller holds the bundle
    /// and decides when to unload it.
    /// </summary>
    public delegate void OnGameObjectLoad(AssetBundle ab, GameObject go);

    private const string TAG = "qmz debug Unity Res::AssetBundleLoader ";

    // 需要释放的AB包
    private static Dictionary<string, AssetBundle> mNeedToUnloadAB = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Keyed by bundle file path and asset name, so each clip in a bundle has its own entry.
    /// </summary>
    private static Dictionary<string, AnimationClip> mAnimClipDic = new Dictionary<string, AnimationClip>();

    /// <summary>
    /// Keyed by bundle file path and asset name like the animation cache.
    /// </summary>
    private static Dictionary<string, AudioClip> mAudioClipDic = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Only read, by LoadGameObjectSync with the full bundle path as key; this class adds no
    /// entries and UnloadAllAB does not clear it.
    /// </summary>
    private static Dictionary<string, GameObject> mGameObjectDic = new Dictionary<string, GameObject>();


    /// <summary>
    /// Opens the bundle asynchronously from path, or from Application.persistentDataPath when path
    /// is empty, and passes the bundle and prefab to callback. It bypasses mNeedToUnloadAB and
    /// never unloads the bundle itself; with a null callback the bundle stays open and nothing
    /// holds it.
    /// </summary>
    public static IEnumerator LoadGameObject(string path, string assetBundleName, string assetName,
        OnGameObjectLoad callback)
    {
        if (string.IsNullOrEmpty(path))
        {
            path = Application.persistentDataPath;
        }

        AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(path + "/" + assetBundleName);
        // Resumes once the bundle file has been read; abcr.assetBundle is null if the read failed.
        yield return abcr;
        GameObject prefab = abcr.assetBundle.LoadAsset<GameObject>(assetName);
        if (callback != null)
        {
            callback(abcr.assetBundle, prefab);
        }
    }

    /// <summary>
    /// Returns p unchanged unless it is empty. Android and iPhone players then both use
    /// UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH, and every other platform uses Application.dataPath
    /// + "/AssetBundles/Android". The static loaders below repeat this choice inline instead of
    /// calling this method.
    /// </summary>
    private string GetPath(string p)
    {
        string path = p;
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else
            {
                path = Application.dataPath + "/AssetBundles/Android";
            }
        }

        return path;
    }

    private void SendFinishEvent()
    {
    }

    /// <summary>
    /// Does not default an empty path and yields no clip to the caller, so its effect is filling
    /// mNeedToUnloadAB and mAnimClipDic. A later LoadAnimationClipSync with the same non-empty path
    /// and names then finds both the bundle and the clip cached.
    /// </summary>
    public static IEnumerator LoadAnimationClipAsync(string path, string assetName, string assetBundleName)
    {
        LogUtils.d(TAG,
            "LoadAnimationClipAsync path = " + path + " assetBundleName = " + assetBundleName + " assetName = " +
            assetName);

        // Example: path "/data/ab" and bundle "walk" give "/data/ab/walk", the cache key for the
        // bundle.
        string fileName = path + "/" + assetBundleName;
        // 判断是否有文件 没有则终止协程
        if (!File.Exists(fileName))
        {
            LogUtils.e(TAG + path + "/" + assetBundleName + " is not exist ~");
            yield break;
        }

        AssetBundle assetBundle;
        // Reuses a bundle any loader already opened under this same full path.
        if (mNeedToUnloadAB.TryGetValue(fileName, out assetBundle) == false)
        {
            //加载AB包
            AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(fileName);
            yield return abcr;

            // A failed read ends the coroutine without caching anything, so the next call tries
            // the file again.
            if (abcr.assetBundle == null)
            {
                LogUtils.e(TAG + fileName + " load failed ~");
                yield break;
            }

            mNeedToUnloadAB[fileName] = abcr.assetBundle;
        }

        assetBundle = mNeedToUnloadAB[fileName];

        //加载资源
        AnimationClip ac = null;
        // The key joins the path and asset name with "|", for example "/data/ab/walk|Run".
        if (mAnimClipDic.TryGetValue(fileName + "|" + assetName, out ac) == false)
        {
            ac = assetBundle.LoadAsset<AnimationClip>(assetName); //获取到你想要的资源

            // Add cannot hit a duplicate key here, because no yield lies between the missed
            // TryGetValue and this line.
            mAnimClipDic.Add(fileName + "|" + assetName, ac);
        }


        yield return 0;
    }

    //同步加载动画剪辑
    public static AnimationClip LoadAnimationClipSync(string path, string assetName, string assetBundleName)
    {
        // An empty path falls back to the same per-platform default folder that GetPath picks.
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else
            {
                path = Application.dataPath + "/AssetBundles/Android";
            }
        }

        AnimationClip ac = null;
        try
        {
            //加载AB包
            string fileName = path + "/" + assetBundleName;
            // Paths containing UniConfig.FLAG_PATH_STREAMING_ASSERT skip the File.Exists check and
            // go straight to AssetBundle.LoadFromFile. Any other path must name an existing file,
            // or null is returned.
            if (!fileName.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(fileName))
            {
                LogUtils.e(TAG, path + "/" + assetBundleName + " is not exist ~");
                return ac;
            }

            AssetBundle assetBundle;
            if (mNeedToUnloadAB.TryGetValue(fileName, out assetBundle) == false)
            {
                LogUtils.d("qmz debug Unity Res::AssetBundleLoader LoadAnimationClipSync path = " + path +
                           " assetBundleName = " + assetBundleName);
                // LoadFromFile returns null on failure rather than throwing, and nothing is cached
                // in that case.
                assetBundle = AssetBundle.LoadFromFile(fileName);
                if (assetBundle == null)
                {
                    LogUtils.e(TAG, fileName + " load failed ~");
                    return ac;
                }
                mNeedToUnloadAB[fileName] = assetBundle;
            }

            assetBundle = mNeedToUnloadAB[fileName];

            //加载资源
            if (mAnimClipDic.TryGetValue(fileName + "|" + assetName, out ac) == false)
            {
                LogUtils.d("qmz debug Unity Res::AssetBundleLoader LoadAnimationClipSync path = " + path +
                           " assetName = " + assetName);
                ac = assetBundle.LoadAsset<AnimationClip>(assetName); //获取到你想要的资源

                // A null result from LoadAsset is cached too, so a wrong asset name keeps
                // returning null for this asset until UnloadAllAB.
                mAnimClipDic.Add(fileName + "|" + assetName, ac);
            }
        }
        catch (Exception e)
        {
            // Any exception, including one from LoadAsset, is swallowed and logged only when
            // logging is enabled. The method then returns ac as it stood, which is null if no clip
            // had been found.
            if (LogUtils.EnableLog)
                LogUtils.d(e.Message);
        }


        return ac;
    }

    //同步加载音频剪辑
    public static AudioClip LoadAudioClipSync(string path, string assetName, string assetBundleName)
    {
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else
            {
                path = Application.dataPath + "/AssetBundles/Android";
            }
        }

        // Uses the same path default, existence check and bundle cache as LoadAnimationClipSync,
        // with clips kept in mAudioClipDic under the same path|name key.
        AudioClip ac = null;

        try
        {
            //加载AB包
            string fileName = path + "/" + assetBundleName;
            if (!fileName.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(fileName))
            {
                LogUtils.e(TAG, path + "/" + assetBundleName + " is not exist ~");
                return ac;
            }

            AssetBundle assetBundle;
            if (mNeedToUnloadAB.TryGetValue(fileName, out assetBundle) == false)
            {
                LogUtils.d("qmz debug Unity Res::AssetBundleLoader LoadAudioClipSync path = " + path +
                           " assetBundleName = " + assetBundleName);
                assetBundle = AssetBundle.LoadFromFile(fileName);
                if (assetBundle == null)
                {
                    LogUtils.e(TAG, fileName + " load failed ~");
                    return ac;
                }
                mNeedToUnloadAB[fileName] = assetBundle;
            }

            assetBundle = mNeedToUnloadAB[fileName];

            // 加載資源

            if (mAudioClipDic.TryGetValue(fileName + "|" + assetName, out ac) == false)
            {
                LogUtils.d("qmz debug Unity Res::AssetBundleLoader LoadAudioClipSync path = " + path + " assetName = " +
                           assetName);
                ac = assetBundle.LoadAsset<AudioClip>(assetName); //获取到你想要的资源

                // A null result is cached too, so later calls for this asset skip LoadAsset and
                // return null until UnloadAllAB.
                mAudioClipDic.Add(fileName + "|" + assetName, ac);
            }

            // Unity's implicit bool is false for null or destroyed clips, so LoadAudioData runs
            // only on a live clip. It runs on every call, also for clips returned from the cache.
            if (ac)
            {
                ac.LoadAudioData();
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog)
                LogUtils.d(e.Message);
        }

        return ac;
    }

    /*
     * 同步加载GameObject
     * path ab包路径
     * assetName 资源素材名称，用于查找子资源
     * assetBundleName ab包名
     */
    public static GameObject LoadGameObjectSync(string path, string assetName, string assetBundleName)
    {
        LogUtils.d("qmz debug Unity Res::AssetBundleLoader LoadGameObjectSync path = " + path + " assetBundleName = " +
                   assetBundleName + " assetName = " + assetName);
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else
            {
                path = Application.dataPath + "/AssetBundles/Android";
            }
        }

        // Unlike the clip loaders, the result is a new instance made by Object.Instantiate rather
        // than the prefab asset, so each call yields a separate object the caller must destroy.
        GameObject prefab = null;

        try
        {
            string abPath = path + "/" + assetBundleName;
            if (!abPath.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(abPath))
            {
                LogUtils.e(TAG + path + "/" + assetBundleName + " is not exist ~");
                return prefab;
            }

            AssetBundle assetBundle;
            if (mNeedToUnloadAB.TryGetValue(abPath, out assetBundle) == false)
            {
                assetBundle = AssetBundle.LoadFromFile(abPath);
                if (assetBundle == null)
                {
                    LogUtils.e(TAG + abPath + " load failed ~");
                    return prefab;
                }
                mNeedToUnloadAB[abPath] = assetBundle;
            }

            assetBundle = mNeedToUnloadAB[abPath];

            Object res = null;
            // 加载资源
            if (mGameObjectDic.TryGetValue(abPath, out prefab) == false)
            {
                res = assetBundle.LoadAsset<GameObject>(assetName);
            }

            prefab = Object.Instantiate(res) as GameObject;

            // Unloads the bundle and drops it from mNeedToUnloadAB, so the next call reloads it.
            assetBundle.Unload(false);
            mNeedToUnloadAB.Remove(abPath);
        }
        catch (Exception e)
        {
            // An exception from LoadAsset or Instantiate ends up here and is only logged when
            // logging is enabled.
            if (LogUtils.EnableLog)
                LogUtils.d(e.Message);
        }

        return prefab;
    }

    //同步加载ScriptObject
    public static ScriptableObject LoadScriptObjectSync(string path, string assetBundleName, string assetName)
    {
        // The parameter order here is assetBundleName then assetName, swapped from the clip and
        // prefab loaders. The bundle skips the shared cache, and Unload(false) closes it while the
        // loaded object stays usable.
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else
            {
                path = Application.dataPath + "/AssetBundles/Android";
            }
        }

        if (LogUtils.EnableLog)
            LogUtils.d(path + "/" + assetBundleName + "/" + assetName);
        AssetBundle ab = AssetBundle.LoadFromFile(path + "/" + assetBundleName);
        ScriptableObject prefab = ab.LoadAsset<ScriptableObject>(assetName);
        ab.Unload(false);

        return prefab;
    }


    //同步加载Material
    public static Material LoadMaterialSync(string path, string assetBundleName, string assetName)
    {
        // Same flow as LoadScriptObjectSync, with the same assetBundleName, assetName parameter
        // order, but returns a Material.
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
            }
            else
            {
                path = Application.dataPath + "/AssetBundles/Android";
            }
        }

        AssetBundle ab = AssetBundle.LoadFromFile(path + "/" + assetBundleName);
        Material mat = ab.LoadAsset<Material>(assetName);
        // Unload(false) keeps the returned material alive after the bundle is closed.
        ab.Unload(false);

        return mat;
    }

    /// <summary>
    /// Unload(false) leaves already loaded assets alive, so the cached clips are destroyed
    /// explicitly afterward. Clearing the dictionaries makes the next load reopen each file.
    /// </summary>
    public static void UnloadAllAB()
    {
        foreach (AssetBundle ab in mNeedToUnloadAB.Values)
        {
            if (ab != null)
            {
                ab.Unload(false);
            }
        }

        mNeedToUnloadAB.Clear();

        foreach (AnimationClip item in mAnimClipDic.Values)
        {
            // The implicit bool skips the null entries that failed LoadAsset calls leave in the
            // caches.
            if (item)
                Object.Destroy(item);
        }


        mAnimClipDic.Clear();

        foreach (AudioClip item in mAudioClipDic.Values)
        {
            if (item)
                Object.Destroy(item);
        }

        mAudioClipDic.Clear();
    }

    //同步加载场景中不用加载的资源
    public static string LoadSceneSync(string path, string assetBundleName, string resName)
    {
        LogUtils.d("qmz debug Unity Res::AssetBundleLoader LoadResourceFromAb path = " + path + " resName = " + resName +
                   " abName = " + assetBundleName);

        // Returns the path of the first scene in the bundle, or an empty string when the bundle
        // holds none.
        string sceneName = string.Empty;
        // The default differs from the other loaders: Android uses
        // UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH, and every other platform uses
        // Application.persistentDataPath + "/AssetBundles/Android".
        if (string.IsNullOrEmpty(path))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    path = UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH;
                }
                else
                {
                    path = Application.persistentDataPath + "/AssetBundles/Android";
                }
            }
            else
            {
                path = Application.persistentDataPath + "/AssetBundles/Android";
            }
        }


        //加载AB包
        AssetBundle assetBundle;
        // This entry is keyed by the bare bundle name rather than the full path, so it never
        // shares an entry with the other loaders for the same file. The bundle stays open until
        // UnloadAllAB, because a bundle's scenes can only be loaded while it is loaded.
        if (mNeedToUnloadAB.TryGetValue(assetBundleName, out assetBundle) == false)
        {
            assetBundle = AssetBundle.LoadFromFile(path + "/" + assetBundleName);
            mNeedToUnloadAB[assetBundleName] = assetBundle;
        }

        assetBundle = mNeedToUnloadAB[assetBundleName];

        // 加载ab包中的资源
        var sceneNames = assetBundle.GetAllScenePaths();
        if (sceneNames != null && sceneNames.Length > 0)
        {
            sceneName = assetBundle.GetAllScenePaths()[0];
        }

        return sceneName;
    }
}
