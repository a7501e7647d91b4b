/*
 * Drives manual asset-loading tests from UI buttons, mostly through
 * AssetManager.Instance.LoadAsset, which takes a bundle name, an asset name, a directory, a type
 * and a callback that receives the loaded objects as an array. Start must run first, because it
 * registers this behaviour as the coroutine host for AssetItemCoroutineUtils and creates the two
 * tracking lists that the prefab callbacks append to. The prefab handlers instantiate the first
 * returned object and record both the prefab and the instance, which OnClickUnload later tears
 * down. Load and LoadLocal do the same kind of work directly with AssetBundle and Resources
 * coroutines.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Playables;
using UnityEngine.U2D;

public class TestAssetsBundle : MonoBehaviour
{
    [SerializeField]
    RawImage m_bg;
    [SerializeField]
    Image m;
    /// <summary>
    /// Holds the prefabs returned by the load callbacks, in load order; nothing in this class
    /// removes them.
    /// </summary>
    List<UnityEngine.Object> m_unloadAsset;
    /// <summary>
    /// Holds the instances created from those prefabs, in the same order; index 0 is the one
    /// OnClickUnload destroys.
    /// </summary>
    List<GameObject> m_unloadGameObject;
    [SerializeField]
    Image m_img;
    /// <summary>
    /// Set by Load once the bundle file finishes loading, and null until then.
    /// </summary>
    AssetBundle assetBundle;
    void Start()
    {
        AssetItemCoroutineUtils.InitGlobalCoroutine(this);
        m_unloadAsset = new List<UnityEngine.Object>();
        m_unloadGameObject = new List<GameObject>();
    }

    public void OnClickLoadGif()
    {
        AssetManager.Instance.LoadAsset("20104", "gif_20104", "/Users/devuser/workspace/UniAvatarCode_3.0/AssetBundles/Android", typeof(GameObject), (spriteObj) =>
        {
            Debug.Log(spriteObj.Length);
            for (int i = 0; i < spriteObj.Length; i++)
            {
                // Only the entry whose name matches the asset name is used; any other returned
                // objects are skipped.
                if ("gif_20104" == spriteObj[i].name)
                {
                    SpriteAtlas atlas = spriteObj[i] as SpriteAtlas;
                    // The array is sized from spriteCount so that GetSprites can fill every slot;
                    // an atlas of 12 sprites yields a 12-element array, which the gif component
                    // then uses as its frame list.
                    UnityEngine.Sprite[] sprites = new UnityEngine.Sprite[atlas.spriteCount];
                    var value = atlas.GetSprites(sprites);
                    var ugui_gif = m_img.GetComponent<UGUISpriteGif>();
                    ugui_gif.SetSpriteList(sprites);
                }
            }
        });
    }

    public void OnClickUnload()
    {
        // Expects at least one loaded instance. Only the first instance is destroyed, and Clear
        // then drops the references to any later ones without destroying them.
        DestroyImmediate(m_unloadGameObject[0]);
        m_unloadGameObject[0] = null;
        m_unloadGameObject.Clear();
    }

    public void OnClickUnloadUnusedAssets()
    {
         // Frees assets that nothing references; prefabs still held in m_unloadAsset count as
         // referenced and are kept.
         Resources.UnloadUnusedAssets();
   
    }

    public void OnClickLoadNvpu()
    {
        AssetManager.Instance.LoadAsset("changjing", "changjing", "/Users/devuser/workspace/UniAvatarCode_3.0/AssetBundles/Android", typeof(GameObject), (obj) =>
        {
            Debug.Log(obj.Length);
            // Only obj[0] is instantiated, so this callback relies on the loaded array being
            // non-empty.
            GameObject go = UnityEngine.Object.Instantiate(obj[0]) as GameObject;
            m_unloadAsset.Add(obj[0]);
            m_unloadGameObject.Add(go);
            Debug.Log(go.name);
        });
    }

    public void OnClickLoadDaji()
    {
        AssetManager.Instance.LoadAsset("nvpuzhuanshu", "nvpuzhuanshu", "/Users/devuser/workspace/UniAvatarCode_3.0/AssetBundles/Android", typeof(GameObject), (obj) =>
        {
            Debug.Log(obj.Length);
            GameObject go = UnityEngine.Object.Instantiate(obj[0]) as GameObject;
            m_unloadAsset.Add(obj[0]);
            m_unloadGameObject.Add(go);
            Debug.Log(go.name);
        });
    }
    public void OnClickLoadScene()
    {
        SceneManager.LoadScene("test");
    }

    public void OnClickLoadFont()
    {
        AssetManager.Instance.LoadAsset("din alternate bold", "din alternate bold", "/Users/devuser/workspace/UniAvatarCode/AssetBundles/Android", typeof(AnimationClip), (obj) =>
        {
            Debug.Log(obj.Length);

        });
        AssetManager.Instance.LoadAsset("fangzhenglantinghei", "fangzhenglantinghei", "/Users/devuser/workspace/UniAvatarCode/AssetBundles/Android", typeof(AnimationClip), (obj) =>
        {
            Debug.Log(obj.Length);

        });
    }


    public void OnClickLoad()
    {
        AssetManager.Instance.LoadAsset("scene_dance01", "scene_dance01", "/Users/devuser/Documents/car_res/bot_car", typeof(AnimationClip), (obj) =>
       {
           Debug.Log(obj.Length);
       });
    }

    public void OnClickLoad2()
    {
        AssetManager.Instance.LoadAsset("scene_dance01", "scene_dance01", "/Users/devuser/Documents/car_res/bot_car", typeof(AudioClip), (obj) =>
        {
        });
    }

    IEnumerator Load()
    {
        var path = "/Users/devuser/Documents/car_res/scene_car/lvbu_car";
        var loadReq = UnityEngine.AssetBundle.LoadFromFileAsync(path);
        // Polls once per frame; progress runs from 0 to 1, so a progress of 0.45 is logged as 45%.
        while (!loadReq.isDone)
        {
            Debug.Log("LoadFromFileAsync progress: " + loadReq.progress * 100 + "%");
            yield return null;
        }
        Debug.Log("AssetBundle.LoadFromFileAsync completed");
        assetBundle = loadReq.assetBundle;

        // Reached only after the file load is done, because assetBundle stays null until then.
        var assetLoadReq = assetBundle.LoadAllAssetsAsync();
        while (!assetLoadReq.isDone)
        {
            Debug.Log("LoadFromFileAsync progress: " + assetLoadReq.progress * 100 + "%");
            yield return null;
        }
        Debug.Log("AssetBundle.LoadAllAssetsAsync completed");
    }




    void LoadLocalTexture(string path, Action<Texture2D> callBack)
    {
        StartCoroutine(LoadLocal(path, callBack));
    }

    /// <summary>
    /// The path is appended to UniConfig.LOCAL_UI_ASSETS_PATH and resolved inside a Resources
    /// folder. The callback receives null when nothing is found there or when the asset is not a
    /// Texture2D.
    /// </summary>
    IEnumerator LoadLocal(string path, Action<Texture2D> callBack)
    {
        ResourceRequest rr = Resources.LoadAsync<Texture2D>(UniConfig.LOCAL_UI_ASSETS_PATH + path);
        yield return rr;
        if (rr != null && rr.isDone && callBack != null)
        {
            callBack(rr.asset as Texture2D);
        }
        rr = null;
    }

    /// <summary>
    /// Waits until the frame has rendered, then logs the first three arguments, so p must wrap at
    /// least three values.
    /// </summary>
    IEnumerator Test(Param p)
    {
        yield return new WaitForEndOfFrame();
        UnityEngine.Debug.Log(p.obj[0] + " " + p.obj[1] + " " + p.obj[2]);
    }
}

/// <summary>
/// Holds the arguments passed to its constructor as a single array that Test reads by index.
/// </summary>
class Param
{
    public object[] obj;
    public Param(params object[] args)
    {
        obj = args;
    }
}
