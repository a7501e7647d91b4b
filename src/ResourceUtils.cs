/*
 * Loads Unity resources by name, first through AssetBundleLoader and, if that yields null, from
 * the Resources folder under UniConfig.LOCAL_PREFAB_ASSETS_PATH. A type string, one of the TYPE_
 * constants, selects which loader call runs. The class also builds bundle and config paths from a
 * bot id and version, reads an image file into a Texture2D and unloads all bundles.
 */
using UnityEngine;
using System.IO;

public class ResourceUtils
{
    private const string TAG = "xyz debug Unity Res::ResourceUtils ";
    public const string TYPE_GAMEOBJECT = "GameObject";
    public const string TYPE_MATERIAL = "Material";
    public const string TYPE_SCRIPTOBJECT = "ScriptObject";
    public const string TYPE_SCENE = "Scene";
    public const string TYPE_ANIMATIONCLIP = "AnimationClip";
    public const string TYPE_AUDIOCLIP = "AudioClip";

    /// <summary>
    /// Any null from the bundle path triggers the local fallback, whether it comes from an
    /// exception, an unknown type or a missing asset. The caller has to cast the returned object to
    /// the type it asked for.
    /// </summary>
    public static object loadResource(string resName, string abName = "", string path = "", string type = TYPE_GAMEOBJECT)
    {
        LogUtils.d("xyz debug Unity Res::ResourceUtils LoadGameObjectSync path = " + path + " resName = " + resName + " abName = " + abName);
        object result = LoadResourceFromAb(resName, abName, path, type);
        if (result == null)
        {
            result = loadResouceLocal(resName, path, type);
        }
        return result;
    }

    /// <summary>
    /// Handles only GameObject and Material, each returned as a new instance made by
    /// Object.Instantiate; any other type, a missing resource or an exception gives null.
    /// Exceptions are logged only when LogUtils.EnableLog is set.
    /// </summary>
    public static object loadResouceLocal(string resName, string path="", string type= TYPE_GAMEOBJECT)
    {
        object resource = null;
        Object res = null;
        try
        {

            res = Resources.Load(UniConfig.LOCAL_PREFAB_ASSETS_PATH + resName);
            LogUtils.d(TAG, "loadResouceLocal res = " + res);
            if (res != null)
            {
                switch (type)
                {
                    case TYPE_GAMEOBJECT:
                        resource = Object.Instantiate(res) as GameObject;
                        LogUtils.d(TAG, "loadResouceLocal gameObject = " + resource);
                        break;
                    case TYPE_MATERIAL:
                        resource = Object.Instantiate(res) as Material;
                        break;
                }
            }

        }
        catch (System.Exception e)
        {
            if (LogUtils.EnableLog)
            {
                LogUtils.d(TAG, e.Message);
            }
        }
        return resource;
    }

    /// <summary>
    /// Dispatches on type to the matching AssetBundleLoader call. resName and abName go in
    /// different orders to different loader methods, so each call has to keep its own order. An
    /// unknown type returns null, and exceptions are logged and also turned into null.
    /// </summary>
    public static object LoadResourceFromAb(string resName, string abName, string pathName = "", string type = TYPE_GAMEOBJECT)
    {
        LogUtils.d("xyz debug Unity Res::ResourceUtils LoadResourceFromAb path = " + pathName + " resName = " + resName + " abName = " + abName);
        object result = null;
        try
        {
            switch (type)
            {
                case TYPE_GAMEOBJECT:
                    result = AssetBundleLoader.LoadGameObjectSync(pathName, resName, abName);
                    break;
                case TYPE_MATERIAL:                    
                    result = AssetBundleLoader.LoadMaterialSync(pathName, abName, resName);
                    break;
                case TYPE_SCRIPTOBJECT:
                    result = AssetBundleLoader.LoadScriptObjectSync(pathName, abName, resName);
                    break;
                case TYPE_SCENE:
                    result = AssetBundleLoader.LoadSceneSync(pathName, abName, resName);
                    break;
                case TYPE_ANIMATIONCLIP:
                    result = AssetBundleLoader.LoadAnimationClipSync(pathName, resName, abName);
                    break;
                case TYPE_AUDIOCLIP:
                    result = AssetBundleLoader.LoadAudioClipSync(pathName, resName, abName);
                    break;
            }
        }
        catch (System.Exception e)
        {
            LogUtils.d(TAG + e.Message);
        }
        return result;
    }

    /// <summary>
    /// Returns its input unchanged, as resName2abName does, so bundle names and resource names are
    /// treated as identical.
    /// </summary>
    public static string abName2resName(string abName)
    {
        return abName;
    }

    public static string resName2abName(string resName)
    {
        return resName;
    }

    /// <summary>
    /// True when resName occurs anywhere in abName, using a case-sensitive ordinal comparison.
    /// </summary>
    public static bool isAbMatchResWithName(string abName, string resName)
    {
        return abName.Contains(resName);
    }

    /// <summary>
    /// Version 0 gives the bare bot folder, e.g. botId 7 gives ANDROID_AB_PREFAB_ASSETS_PATH +
    /// "/7", while avcVersion 2 gives "/7_2".
    /// </summary>
    public static string GetResPathStr(int botId, int avcVersion)
    {
        if (avcVersion == 0)
        {
            return UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH + "/" + botId;
        }
        else
        {
            return UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH + "/" + botId + "_" + avcVersion;
        }

    }
    /// <summary>
    /// Builds a relative path with no base folder, e.g. botId 5 gives "5/bot".
    /// </summary>
    public static string GetCfgPathForCar(int botId)
    { 
        return botId + "/bot";
    }
    /// <summary>
    /// Maps resType 1, 2, 3 and 4 to bot.cfg, scene.cfg, ui.cfg and prop.cfg inside the versioned
    /// bot folder, and any other resType gives an empty string. Unlike GetResPathStr, the
    /// underscore and version are always appended, so version 0 gives "/7_0/bot.cfg".
    /// </summary>
    public static string GetCfgPathStr(int botId, ResInfo resInfo)
    {
        switch (resInfo.resType)
        {
            case 1:
                return UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH + "/" + botId + "_" + resInfo.avcVersion + "/" + "bot.cfg";
            case 3:
                return UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH + "/" + botId + "_" + resInfo.avcVersion + "/" + "ui.cfg";
            case 2:
                return UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH + "/" + botId + "_" + resInfo.avcVersion + "/" + "scene.cfg";
            case 4:
                return UniConfig.ANDROID_AB_PREFAB_ASSETS_PATH + "/" + botId + "_" + resInfo.avcVersion + "/" + "prop.cfg";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Reads the whole file into memory and decodes it with LoadImage, which resizes the texture to
    /// the image's own dimensions, so width and height only set the size before decoding. A missing
    /// file makes the FileStream constructor throw, and nothing here catches it.
    /// </summary>
    public static Texture2D GetTextureFromPath(string filePath,int width = 1080, int height = 1920)
    {              
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        fileStream.Seek(0, SeekOrigin.Begin);
        // 创建文件长度缓冲区    
        byte[] bytes = new byte[fileStream.Length];
        //读取文件    
        fileStream.Read(bytes, 0, (int)fileStream.Length);
        //释放文件读取流    
        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;
        // 创建Texture           
        Texture2D texture = new Texture2D(width, height);    
        texture.LoadImage(bytes);    
        return texture;    
    }

    //清空所有ab缓存
    public static void UnloadAllAB()
    {
        AssetBundleLoader.UnloadAllAB();
    }
}
