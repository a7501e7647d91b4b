/*
 * Creates itself as a singleton that survives scene loads, and drives startup and bot scene
 * switching. init runs once and sets up the native Android bridge, asset paths, the database and
 * Lua. LoadSceneDirectly2 takes a BotResInfos and follows a wallpaper-process branch or an app
 * branch to fill the speech cache and save settings. It then picks a scene name and either
 * re-binds the avatar into the active scene or fetches the scene asset bundle and loads it
 * asynchronously, dispatching "On_load_scene_progress" events. The current resource info, avatar
 * info and scene name are shared across these calls, and the static m_isLoadingScene flag gates
 * both progress reporting and new scene loads. Every frame, Update routes the back key through
 * weakly held listeners before the exit flow and watches network reachability.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DG.Tweening;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * 场景管理类
 */
public class UASceneManager : MonoBehaviour
{
    private const string TAG = "dev debug Unity Res::UASceneManager ";
    public static UASceneManager self;
    /// <summary>
    /// Timed around the speech-cache update in the app branch of LoadSceneDirectly2; init logs its
    /// elapsed value too.
    /// </summary>
    private readonly Stopwatch mStopwatch = new Stopwatch();

    /// <summary>
    /// Java-side bridge singleton, fetched once on Android and then reused by InitPelnetroBridge.
    /// </summary>
    public AndroidJavaObject mPelnetroBridge;

    public SpeechActionTaskManager mSpeechActionTaskManager;
    public string mCurSceneName;

    /// <summary>
    /// A single instance reused by every LoadSceneDirectly2 call; its sceneName and ObjAndTypes are
    /// read back later by ShowAvatar.
    /// </summary>
    private readonly SceneDataModel mSceneDataModel = new SceneDataModel();
    private BotResInfos mCurrentBotResInfos;

    private GameObjectModel mCurrentAvatarModel;
    private AvatarInfo mCurAvatarInfo;

    //网络状态
    private static bool m_networkFlag;
    private bool m_silentTipsShow;

    /// <summary>
    /// When true, init runs the Lua touch test through execFunctionTest.
    /// </summary>
    private bool ifExecTestFunction = false;

    /// <summary>
    /// Held as weak references so registering does not keep a listener alive; dead entries are
    /// skipped in Update.
    /// </summary>
    private List<WeakReference> mKeyEventListeners;

    /// <summary>
    /// Static, so a second init call on the same process returns early.
    /// </summary>
    public static bool HasInit;

    /// <summary>
    /// Share of the progress bar given to fetching the scene bundle: 0.1 maps to 0–10, and 0.9 maps
    /// the scene load onto the remaining 10–100.
    /// </summary>
    private float m_sceneABPercentage = 0.1f;
    private float m_scenePercentage = 0.9f;

    /// <summary>
    /// Static counters: PreloadRes sets the target count and LoadFinishCallback counts up towards
    /// it.
    /// </summary>
    private static int needToLoadCount;
    private static int finishCount;
    /// <summary>
    /// Scene models keyed by scene name, filled in LoadSceneDirectly2 before the bundle is loaded.
    /// </summary>
    public DictionaryExtension<string, GameObjectModel> scenes;
    public PelnetroDataCenter pelnetroDataCenter;
    /// <summary>
    /// Static; set true by the async load loop and cleared in Destory. While it is true, bundle
    /// progress events are dropped and new bundle-ready callbacks do not start another scene load.
    /// </summary>
    private static bool m_isLoadingScene = false;
    /// <summary>
    /// Set through the "on_back_disable" event; when true, OnClickExitBtn does nothing.
    /// </summary>
    private bool m_disableBackFlag;

    private void Awake()
    {
        // Awake runs inside the AddComponent call in the static constructor, so these collections
        // exist before self is assigned.
        pelnetroDataCenter = new PelnetroDataCenter();
        scenes = new DictionaryExtension<string, GameObjectModel>();
        mKeyEventListeners = new List<WeakReference>();
    }

    /// <summary>
    /// Runs on first use of any static member such as self, so the component is created lazily.
    /// Both DontDestroyOnLoad calls keep it alive across the SceneManager.LoadScene calls this
    /// class makes.
    /// </summary>
    static UASceneManager()
    {

        LogUtils.d("dev debug Unity Res::UASceneManager UASceneManager构造方法");
        var UaObj = new GameObject("UASM");
        DontDestroyOnLoad(UaObj);
        self = UaObj.AddComponent<UASceneManager>();
        DontDestroyOnLoad(self);

    }

    public void init()
    {

        // Guard so that bridge callbacks, tables and Lua are not set up a second time.
        if (HasInit)
        {
            LogUtils.d(TAG, "has inited......");
            return;
        }


        Loom.Initialize();

        //不允许右键后退
        PelneTroBridge.GetInstance().SetRightSwipe(false);

        string path = string.Empty;
        path = PelneTroBridge.GetInstance().GetInternalPath();
        // Falls back to Unity's persistent data path when the bridge returns null or an empty
        // path.
        if (string.IsNullOrEmpty(path))
        {
          path =  Application.persistentDataPath;
        }
        // LuaResManager 需要用到
        UniConfig.SetAndroidAbAssetPath(path);
        FileUtils.defaultAssetsPath = 
            "/storage/emulated/0/tencent/aimda/file";
        FileUtils.defaultAssetsPath_bak =
            "/sdcard/tencent/aimda/file";
        string afterPath = UniConfig.GetAndroidAbAssetPath();
        LogUtils.d(TAG, "GetAndroidAbAssetPath------>" + afterPath);
        LogUtils.d("initPelnetroBridge is going to invoke ! path = " + path);
        // Runs after the asset paths are configured; on non-Android platforms it does nothing.
        InitPelnetroBridge();
        //Bugly sdk init
        BuglyAgent.EnableExceptionHandler();
        LogUtils.d(TAG, " init cost--->" + mStopwatch.ElapsedMilliseconds);
        // initDataBase asks the bridge whether this is the wallpaper process, so it runs after the
        // bridge setup.
        initDataBase();

        // Set before the Lua init and the test hook, so an exception from either still leaves the
        // manager marked as initialised.
        HasInit = true;

        m_silentTipsShow = false;
        
        LuaProcessor.GetInstance().Init();

        execFunctionTest();
    }

    /// <summary>
    /// 开始访问数据库
    /// </summary>
    public void OpenDb()
    {
        // Uses the same path as initDataBase; pair each call with CloseDb.
        string dbPath = UniConfig.GetDbFullPath();
        LogUtils.d(TAG, "open Database---->" + dbPath);
        OrmSqliteScript.GetInstance().SyncLoadDb(dbPath);
    }

    /// <summary>
    /// 关闭数据库
    /// </summary>
    public void CloseDb()
    {
        LogUtils.d(TAG, "close Database---->");
        OrmSqliteScript.GetInstance().CloseDb();
    }

    private void initDataBase()
    {
        string dbPath = UniConfig.GetDbFullPath();
        LogUtils.d(TAG, "initDataBase---->" + dbPath);
        LogUtils.d("dev debug Unity Res::UASceneManager create tables start....");

        //数据库初始化 音色 机器人资源表 avatar表  场景表  物品表
        OrmSqliteScript.GetInstance().SyncLoadDb(dbPath);
        bool isWallpaper = PelneTroBridge.GetInstance().isWallPaperProcess();

        // The wallpaper process only opens the database; only the app process creates the tables.
        if (!isWallpaper)
        {
            AvCfgCacheUtil.GetInstance().CreateTable();
            BotResourceInfoCacheUtil.GetInstance().CreateTable();
            AvatarInfoCacheUtils.GetInstance().CreateTable();
            SceneInfoCacheUtils.GetInstance().CreateTable();
            ItemInfoCacheUtils.GetInstance().CreateTable();
            ItemRedPointCacheUtils.GetInstance().CreateTable();
            DBConfigCacheUtils.GetInstance().CreateTable();
            WallpaperCacheUtils.GetInstance().CreateTable();
            AbilityRedPointCacheUtils.GetInstance().CreateTable();
        }

        LogUtils.d("dev debug Unity Res::UASceneManager create tables end....");
    }


    /// <summary>
    /// 从本地读取botResource
    /// </summary>
    public void InitBotInfo(int botId)
    {
        // Locally bundled config is always recorded as avcVersion 1.
        AvatarInfo avatarInfo = new AvatarInfo();
        avatarInfo.botId = botId;
        avatarInfo.avcVersion = 1;
        try
        {
            // If the resource is missing, Resources.Load returns null and reading .text throws;
            // the catch below turns that into the onErr path.
            TextAsset avatarRes = Resources.Load(ResourceUtils.GetCfgPathForCar(botId)) as TextAsset;
            string jsonString = avatarRes.text;

            LogUtils.d("dev debug Unity Res::UASceneManager UAVATA_RESOURCE_TYPE_BOT botId = " + botId
                + ", cfgJson = " + jsonString);

            // MiniJSON yields a Dictionary for a JSON object and null otherwise. The config is
            // expected as an object keyed by the bot id string, holding "rig", "suit" and "action"
            // objects.
            Dictionary<string, object> avatarInfoDict = Json.Deserialize(jsonString) as Dictionary<string, object>;
            if (avatarInfoDict == null)
            {
                LogUtils.e(TAG + jsonString + " convert to dict is null");
                goto onErr;
            }
            LogUtils.d("dev debug Unity Res::UASceneManager UAVATA_RESOURCE_TYPE_BOT botId = " + botId + " " + avatarInfoDict);
            // The key is the decimal form of botId, so botId 12 reads entry "12". A missing key
            // throws KeyNotFoundException, which is caught below.
            Dictionary<string, object> botInfo = avatarInfoDict[Convert.ToString(botId)] as Dictionary<string, object>;
            if (botInfo == null)
            {
                LogUtils.e(TAG + jsonString + " dict get " + botId + " to avatarInfoJson is null");
                goto onErr;
            }
            Dictionary<string, object> rigInfoJson = botInfo["rig"] as Dictionary<string, object>;
            LogUtils.d("dev debug Unity Res::UASceneManager ===rigInfoJson==>" + rigInfoJson);
            if (rigInfoJson == null)
            {
                LogUtils.e(TAG + jsonString + " avatarInfoJson get rig to rigInfoJson is null " + botInfo["rig"] + botInfo["rig"].GetType());
                goto onErr;
            }

            RigInfo rigInfo = new RigInfo();
            // Convert.ToString turns a JSON null into an empty string, but a missing key still
            // throws.
            rigInfo.rigNameAlias = Convert.ToString(rigInfoJson["rigNameAlias"]);
            rigInfo.rigName = Convert.ToString(rigInfoJson["rigName"]);
            rigInfo.rigNameFile = Convert.ToString(rigInfoJson["rigNameFile"]);
            avatarInfo.avatarRigInfo = rigInfo;

            Dictionary<string, object> suitJson = botInfo["suit"] as Dictionary<string, object>;
            LogUtils.d("dev debug Unity Res::UASceneManager ==>suitJson==>" + suitJson);
            if (suitJson == null)
            {
                LogUtils.e(TAG + jsonString + " avatarInfoJson get suit to suitJson is null");
                goto onErr;
            }

            foreach (KeyValuePair<string, object> suitPair in suitJson)
            {
                Dictionary<string, object> suitInfoJson = suitPair.Value as Dictionary<string, object>;
                if (suitInfoJson == null)
                {
                    LogUtils.e(TAG + jsonString + " " + suitPair.Value + " to suitInfoJson is null");
                    goto onErr;
                }
                SuitInfo suitInfo = new SuitInfo();
                suitInfo.suitNameAlias = Convert.ToString(suitInfoJson["suitNameAlias"]);
                suitInfo.suitName = Convert.ToString(suitInfoJson["suitName"]);
                suitInfo.suitNameFile = Convert.ToString(suitInfoJson["suitNameFile"]);
                // Convert.ToInt32 accepts whatever numeric type the parser produced for the
                // number.
                suitInfo.isDefault = Convert.ToInt32(suitInfoJson["isDefault"]);
                
                LogUtils.d("dev debug Unity Res::UASceneManager  suitInfo++++" + suitInfo.ToString());
                // When several suits have isDefault 1, the last one iterated overwrites the
                // earlier ones.
                if (suitInfo.isDefault == 1)
                {
                    avatarInfo.defaultSuitInfo = new AvatarSuitInfo()
                    {
                        suitName = suitInfo.suitName,
                        suitNameAlias = suitInfo.suitNameAlias,
                        suitNameFile = suitInfo.suitNameFile,
                    };
                }
                avatarInfo.avatarSuitInfos.Add(suitPair.Key, suitInfo);
            }

            Dictionary<string, object> actionJson = botInfo["action"] as Dictionary<string, object>;
            LogUtils.d("dev debug Unity Res::UASceneManager ==>actionJson==>" + actionJson);
            if (actionJson == null)
            {
                LogUtils.e(TAG + jsonString + "get action to actionJson is null");
                goto onErr;
            }

            foreach (KeyValuePair<string, object> actionPair in actionJson)
            {
                Dictionary<string, object> actionInfoJson = actionPair.Value as Dictionary<string, object>;
                if (actionInfoJson == null)
                {
                    LogUtils.e(TAG + jsonString + " " + actionPair.Value + " to actionInfoJson is null");
                    goto onErr;
                }

                ActionInfo actionInfo = new ActionInfo();
                actionInfo.actionNameAlias = Convert.ToString(actionInfoJson["actionNameAlias"]);
                actionInfo.actionName = Convert.ToString(actionInfoJson["actionName"]);
                actionInfo.actionNameFile = Convert.ToString(actionInfoJson["actionNameFile"]);
                actionInfo.cameraName = Convert.ToString(actionInfoJson["cameraName"]);

                LogUtils.d("dev debug Unity Res::UASceneManager ==actionInfo.toString()=" + actionInfo);

                avatarInfo.avatarActionInfos.Add(actionPair.Key, actionInfo);
            }
        }
        catch (Exception e)
        {
            LogUtils.e("dev debug Unity Res::UASceneManager  ERROR MSG: " + e.Message);
            goto onErr;
        }
        // Reached only after every section parsed; the info becomes current and is then cached.
        self.SetCurAvatarInfo(avatarInfo);
        //缓存角色信息
        AvatarInfoCacheUtils.GetInstance().SaveAvatarInfo(avatarInfo);
        return;
    // Leaves the previous current avatar info and the cache unchanged.
    onErr:
        LogUtils.e("dev debug Unity Res::UASceneManager UAVATA_RESOURCE_TYPE_BOT OnErr");
        return;

    }

    public void LoadRes(int botId)
    {
        LogUtils.d("dev debug Unity Res::UASceneManager 已丢弃的方法＝＝＝＝＝＝＝");
    }

    /// <summary>
    /// The "on_back_disable" listener feeds m_disableBackFlag, which gates OnClickExitBtn.
    /// </summary>
    private void Start()
    {
        mSpeechActionTaskManager = SpeechActionTaskManager.GetInstance();
        EventDispatcher.Instance.AddListener<bool>("on_back_disable", OnDisableBackBtn);
    }

    /// <summary>
    /// Only the Java instance is cached; the five callback objects are registered again on every
    /// call.
    /// </summary>
    private void InitPelnetroBridge()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            LogUtils.d(TAG + "--InitPelnetroBridge--");
            if (null == mPelnetroBridge)
            {
                AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.tencent.nbf.unitycore.PelnetroBridge");
                mPelnetroBridge = androidJavaClass.CallStatic<AndroidJavaObject>("getInstance");
            }
            
            PelneTroBridge.GetInstance();
            //会调用到下面的回调
            mPelnetroBridge.Call("setTaskManagerUnityInterface", new TaskMangerUnityInterface());
            mPelnetroBridge.Call("setAvatarInfoChangeInterface", new AvatarInfoChangeInterface());
            mPelnetroBridge.Call("setAndroidMediaPlayerInterface", new AndroidMediaPlayerInterface());
            mPelnetroBridge.Call("setUnityUtilInterface", new UnityUtilProxy());
            mPelnetroBridge.Call("setWallPaperUnityInterface", new WallpaperProxy());
        }
    }

    private void InitPelnetroBridgeForiOS()
    {
        PelneTroBridge.GetInstance();
    }

    public void InitScene()
    {
    }

    public PelnetroDataCenter GePelnetroDataCenter()
    {
        return pelnetroDataCenter;
    }

    public BotResInfos GetCurrentResInfos()
    {
        return mCurrentBotResInfos;
    }

    public void SetCurrentResInfos(BotResInfos botResInfos)
    {
        mCurrentBotResInfos = botResInfos;
    }

    public GameObjectModel GetCurAvatarModel()
    {
        return mCurrentAvatarModel;
    }

    public void SetCurAvatarModel(GameObjectModel gom)
    {
        mCurrentAvatarModel = gom;
    }

    public AvatarInfo GetCurAvatarInfo()
    {
        return mCurAvatarInfo;
    }

    public void SetCurAvatarInfo(AvatarInfo info)
    {
        mCurAvatarInfo = info;
    }

    public void SetSilentTipsShow(bool flag)
    {
        m_silentTipsShow = flag;
    }

    public bool GetSilentTipsShow()
    {
        return m_silentTipsShow;
    }

    public void ReLoadRes(int botId, bool isReRequest)
    {
    }

    /**
     * 预加载默认 suit
     */
    private void PreloadRes()
    {
        AvatarInfo aInfo = self.GetCurAvatarInfo();
        if (aInfo == null)
        {
            LogUtils.e(TAG, "aInfo is null, return");
            return;
        }
        AvatarSuitInfo defaultSuitInfo = aInfo.defaultSuitInfo;
        if (defaultSuitInfo == null)
        {
            LogUtils.e(TAG, "aInfo.defaultSuitInfo is null");
            return;
        }

        bool isWallpaper = PelneTroBridge.GetInstance().isWallPaperProcess();

        // In the wallpaper process, avcVersion comes from the cached wallpaper record, so the
        // resource path matches what the app last saved.
        if (isWallpaper)
        {
            WallpaperInfo info = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();

            if (info == null)
            {
                LogUtils.e(TAG, "wall paper info is null....");
                return;
            }

            aInfo.avcVersion = info.avcVersion;
        }

        LogUtils.d(TAG, "aInfo.defaultSuitInfo = " + defaultSuitInfo + ", avcVersion = " + aInfo.avcVersion + ", botId = " + aInfo.botId);
        AssetManager.Instance.LoadAsset(defaultSuitInfo.suitName, defaultSuitInfo.suitNameFile,
            ResourceUtils.GetResPathStr(aInfo.botId, aInfo.avcVersion), typeof(GameObject),
            (objs) =>
            {
                LogUtils.d(TAG, " avatar res load finish!!!");
            }, null, true);


        // Sets the count LoadFinishCallback compares against: one per action entry.
        needToLoadCount = aInfo.avatarActionInfos.Values.Count;
    }

    /// <summary>
    /// Expects each object to be an AnimationClip. finishCount is static and not reset here, so
    /// with 5 actions the "all finished" log fires only on the fifth callback since the last reset.
    /// </summary>
    private void LoadFinishCallback(object obj)
    {
        finishCount ++;
        LogUtils.d(TAG, "" + ((AnimationClip)obj).name + "--finishCount-" + finishCount);

        if (finishCount == needToLoadCount)
        {
            LogUtils.d(TAG, "all bot actions have finished......");
        }
    }

    /// <summary>
    /// Copies the uid, bot id, avcVersion and the cached wallpaper scene and effect ids into
    /// PlayerPrefs. PlayerPrefs.Save then writes them to disk immediately.
    /// </summary>
    public void SaveInfoForWallpaper()
    {
        BotResInfos botResInfos = self.GetCurrentResInfos();
        LogUtils.i(TAG, "--SaveInfoForWallpaper--" + botResInfos.botId);
        PlayerPrefs.SetString("uid", UInfoUtils.GetUid());
        PlayerPrefs.SetInt("botId", botResInfos.botId);
        PlayerPrefs.SetInt("avcVersion", botResInfos.avcVersion);

        WallpaperInfo wallpaperInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();

        PlayerPrefs.SetString("sceneId", wallpaperInfo.sceneId);
        PlayerPrefs.SetString("effectId", wallpaperInfo.effectId);

        LogUtils.i(TAG, "save str---->" + UInfoUtils.GetUid() + "----" + botResInfos.botId + "----" + botResInfos.avcVersion);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Builds a WallpaperInfo from the current resources, the user info and the current scene name,
    /// and stores it through WallpaperCacheUtils, the same cache the wallpaper branches read.
    /// </summary>
    public void SaveInfoForApp()
    {
        BotResInfos botResInfos = self.GetCurrentResInfos();
        LogUtils.i(TAG, "---SaveInfoForApp------" + botResInfos.botId);
        UInfo uInfo = self.GePelnetroDataCenter().GetUInfo();
        WallpaperInfo info = new WallpaperInfo()
        {
            botId = botResInfos.botId,
            avcVersion = botResInfos.avcVersion,
            uId = UInfoUtils.GetUid(),
            sceneId = uInfo.GetSceneId(),
            effectId = uInfo.GetEffectId(),
            currentSceneName = self.mCurSceneName,
        };
        LogUtils.d(TAG, "wallpaperInfo-->" + info.ToString());
        WallpaperCacheUtils.GetInstance().SaveWallpaperInfo(info);
    }

    /// <summary>
    /// Makes infos current first, so GetCurrentResInfos, the Save methods and OnSceneABLoadProgress
    /// all see this request. It then fills the speech cache, chooses a scene name and loads the
    /// scene bundle unless that scene is already active.
    /// </summary>
    public void LoadSceneDirectly2(BotResInfos infos)
    {
        LogUtils.d(TAG, "start LoadSceneDirectly2.....");
        self.SetCurrentResInfos(infos);
        bool isWallpaper = PelneTroBridge.GetInstance().isWallPaperProcess();

        if (isWallpaper)
        {
            LogUtils.i(TAG, "wallpaper load scene.......");
            WallpaperInfo wallpaperInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
            if (wallpaperInfo == null)
            {
                LogUtils.e(TAG, "wallpaper info is null...");
                return;
            }
            // Overwrites avcVersion on the caller's object, so the scene lookup, the cached avatar
            // info and the bundle path below all use the wallpaper record's version.
            infos.avcVersion = wallpaperInfo.avcVersion;
            LogUtils.i(TAG, "wallpaperInfo.avcVersion--->" + wallpaperInfo.avcVersion + ", wallpaperInfo.botId===>" + wallpaperInfo.botId);

            // The wallpaper process has no bot config, so event weights are fixed here.
            Dictionary<int, float> map = new Dictionary<int, float>();

            map.Add((int)UniConfig.JsonEvent.HELLO, 0.2f);
            map.Add((int)UniConfig.JsonEvent.ALARM, 0.1f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_HOT, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_HOT_HEAD, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_HOT_ARM, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_HOT_LEG, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_HEAD, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_ARM, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_STOMACH, 0.15f);
            map.Add((int)UniConfig.JsonEvent.TOUCH_LEG, 0.15f);

            TTSSpeechCacheManager.GetInstance().SetCondWeightMap(map);

            TextAsset actionDataRes = null;
            // Picks the bundled speech data file by bot id; any bot not listed gets the last file.
            if (infos.botId == UniConfig.NVPU_DAJI || infos.botId == UniConfig.TAIKONG_DAJI)
            {
                actionDataRes = Resources.Load<TextAsset>("speechActionData");
            }
            else if (infos.botId == UniConfig.BOTID_UKYO)
            {
                actionDataRes = Resources.Load<TextAsset>("speechActionDataJyj");
            }
            else
            {
                actionDataRes = Resources.Load<TextAsset>("speechActionDataNkll");
            }

            // Each '|' separated segment becomes one speech entry.
            string[] speechArrayStr = actionDataRes.text.Split(new char[] { '|' });
            List<string> speechList = new List<string>(speechArrayStr);
            TTSSpeechCacheManager.GetInstance().UpdateTTSSpeechCache(null, infos.botId, speechList);

            SaveInfoForWallpaper();
        }
        else
        {
            // mCurrentBotResInfos is the infos set at the top of this method.
            AvatarInfoCacheUtils.GetInstance().SetCurBotId(UInfoUtils.GetUid(), mCurrentBotResInfos.botId);
            mStopwatch.Reset();
            mStopwatch.Start();
            LogUtils.d(TAG, "condWeights.Count--->" + infos.botConf.condWeights.Count);
            TTSSpeechCacheManager.GetInstance().SetCondWeightMap(infos.botConf.condWeights);
            TTSSpeechCacheManager.GetInstance().UpdateTTSSpeechCache(infos.botConf.items, infos.botId, infos.botConf.speechActionCfgJsonStr);
            mStopwatch.Stop();
            LogUtils.d(TAG, " TTSSpeechCacheManager-->time--->" + mStopwatch.ElapsedMilliseconds);

            SaveInfoForApp();
            PelneTroBridge.GetInstance().notifyRoleChange();
        }


        // An existing scene name wins; otherwise the default scene for this avcVersion is read
        // from the database and remembered in mCurSceneName.
        if (!string.IsNullOrEmpty(self.mCurSceneName))
        {
            mSceneDataModel.sceneName = self.mCurSceneName;
        }
        else
        {
            SceneInfo defaultSceneInfo = SceneInfoCacheUtils.GetInstance().GetDefaultSceneInfo(infos.avcVersion);
            if (defaultSceneInfo != null && !string.IsNullOrEmpty(defaultSceneInfo.sceneName))
            {
                LogUtils.d("dev debug Unity Res::UASceneManager there is a sceneInfo in db sceneInfo.sceneName = " + defaultSceneInfo.sceneName);
                mSceneDataModel.sceneName = defaultSceneInfo.sceneName;
                self.mCurSceneName = mSceneDataModel.sceneName;
            }
            else
            {
                // With no usable default scene, nothing is loaded and the method stops after the
                // toast.
                PelneTroBridge.GetInstance().showToastLong("场景配置有问题，找不到该场景配置");
                LogUtils.d("dev debug Unity Res::UASceneManager there is no sceneInfo witch avcVersion is " + infos.avcVersion + " in db , going to show retryUi");
                return;
            }
        }

        string activeSceneName = SceneManager.GetActiveScene().name;
        // When the target scene is already active, only the avatar binding is refreshed and no
        // bundle load starts.
        if (activeSceneName.Equals(mSceneDataModel.sceneName))
        {
            LogUtils.d("dev debug Unity Res::UASceneManager LoadSceneDirectly2 the scene is already loaded ~ ");
            ShowAvatar();
            return;
        }
        // The scene component model is registered under its scene name so the lookup on the next
        // line and ShowAvatar can find it. Add replaces a key that is already there.
        mSceneDataModel.ObjAndTypes.Add("ModelInstance", "Avatar");
        // Stores the shared scene data model in the data center under key 0.
        pelnetroDataCenter.mSceneDataModels.Add(0, mSceneDataModel);
        // Wraps a SceneComponentModel for the chosen scene in a bindable under
        // "SceneComponentModel"; LoadSceneFromAB2 reads the scene name back from that entry.
        SceneModel sm = new SceneModel();
        SceneComponentModel tmpSceneComponentModel = new SceneComponentModel();
        Dictionary<string, string> objAndTypes = mSceneDataModel.ObjAndTypes;
        tmpSceneComponentModel.Init(mSceneDataModel.sceneName, objAndTypes);
        BindableValue<SceneComponentModel> bsm = new BindableValue<SceneComponentModel>(tmpSceneComponentModel);
        sm.Add("SceneComponentModel", bsm);
        scenes.Add(tmpSceneComponentModel.sceneName.value, sm);

        GameObjectModel gom = scenes[mSceneDataModel.sceneName];

        LogUtils.d(TAG, "everything looks ok going to load " + ResourceUtils.GetResPathStr(infos.botId, infos.avcVersion));

        // Prefers the cached avatar info for this bot and version with "0" as the second key. When
        // none is found, the previously current info, for example one set by InitBotInfo, stays in
        // use.
        AvatarInfo tmpAvatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(infos.botId, "0", infos.avcVersion);
        if (tmpAvatarInfo != null)
        {
            LogUtils.d(TAG, " set avatar info-->" + infos.botId);
            self.SetCurAvatarInfo(tmpAvatarInfo);
        }
        else
        {
            LogUtils.d("dev debug Unity Res::UASceneManager get avatarInfo from db is null");
        }

        int botId = infos.botId;
        string path = ResourceUtils.GetResPathStr(botId, infos.avcVersion);
        // Runs after the avatar info is chosen, so the default suit preloaded is the one for this
        // bot.
        PreloadRes();
        List<IBindable> sceneCompList = gom.mComponents["SceneComponentModel"];
        if (sceneCompList == null)
        {
            return;
        }
        BindableValue<SceneComponentModel> sceneModel = sceneCompList[0] as BindableValue<SceneComponentModel>;
        SceneComponentModel sceneComponentModel = sceneModel.value;
        string sceneName = sceneComponentModel.sceneName.value;
        // The bundle name is derived from the scene name by resName2abName.
        string abSceneName = ResourceUtils.resName2abName(sceneName);
        AssetManager.Instance.LoadSceneAsset(abSceneName, path, botId,
        delegate (string sName, int tmpBotId)
        {
            LogUtils.d(TAG, "sName-->" + sName + ", tmpBotId-->" + tmpBotId);
            // botId is captured from this call, so a callback that reports a different bot belongs
            // to an earlier request and is ignored.
            if (tmpBotId != botId)
            {
                LogUtils.d(TAG, "not the same robot...");
                return;
            }

            // While an async scene load is running, a second ready callback does not start another
            // load.
            if (m_isLoadingScene)
            {
                LogUtils.d(TAG, "AssetManager is loading......");
                return;
            }
            LogUtils.d(TAG, "start to load scene-->" + sceneName);
            // Passes isSync false, so the asynchronous, progress-reporting branch of
            // LoadSceneFromAB2 is taken.
            StartCoroutine(LoadSceneFromAB2(sName, gom, infos, path, false));

        }, OnSceneABLoadProgress, true);
    }

    /// <summary>
    /// Loads the scene only when isAbMatchResWithName accepts the bundle/scene name pair; otherwise
    /// it only logs. The sync branch loads in one step without progress events.
    /// </summary>
    private IEnumerator LoadSceneFromAB2(string sceneNameAb, GameObjectModel gameObjectModel, BotResInfos infos, string path = "", bool isSync = true)
    {
        LogUtils.d(TAG, "LoadSceneFromAB2 load start");
        List<IBindable> sceneCompList = gameObjectModel.mComponents["SceneComponentModel"];
        if (sceneCompList == null)
        {
            yield break;
        }
        BindableValue<SceneComponentModel> sceneModel = sceneCompList[0] as BindableValue<SceneComponentModel>;
        SceneComponentModel sceneComponentModel = sceneModel.value;
        string sceneName = sceneComponentModel.sceneName.value;
        LogUtils.d(TAG, "path--->" + path + ", sceneNameAb--> " + sceneNameAb + ", sceneName-->" + sceneName);

        if (ResourceUtils.isAbMatchResWithName(sceneNameAb, sceneName) && isSync)
        {
            SceneManager.LoadScene(sceneName);
        }
        else if (ResourceUtils.isAbMatchResWithName(sceneNameAb, sceneName) && !isSync)
        {
            AsyncOperation loadSceneAsyncOperation = SceneManager.LoadSceneAsync(sceneName);
            // With activation held back, Unity's progress stops at 0.9 until activation is allowed
            // again, which is what ends the loop below.
            loadSceneAsyncOperation.allowSceneActivation = false;

            int displayProgress = 0;
            int toProgress = 0;
            m_isLoadingScene = true;
            while (loadSceneAsyncOperation.progress < 0.9f)
            {
                // Converts progress to a 0–100 target; the inner loop then raises the displayed
                // value by one per frame so the bar moves smoothly.
                toProgress = (int)(loadSceneAsyncOperation.progress * 100);
                while (displayProgress < toProgress)
                {
                    ++displayProgress;
                    m_isLoadingScene = true;
                    // Maps onto the 10–100 part of the bar: displayProgress 50 gives round(10 +
                    // 45) = 55, and 100 gives 100.
                    EventDispatcher.Instance.Dispatch("On_load_scene_progress", Mathf.Round(m_sceneABPercentage * 100 + displayProgress * m_scenePercentage));

                    yield return AssetItemCoroutineUtils.endOfFrame;
                }
                yield return AssetItemCoroutineUtils.endOfFrame;
            }
            // Once loading reaches 0.9, the display is stepped up to 100 before the scene is
            // activated.
            toProgress = 100;
            while (displayProgress < toProgress)
            {
                ++displayProgress;
                m_isLoadingScene = true;
                EventDispatcher.Instance.Dispatch("On_load_scene_progress", Mathf.Round(m_sceneABPercentage * 100 + displayProgress * m_scenePercentage));
                yield return AssetItemCoroutineUtils.endOfFrame;
            }
            loadSceneAsyncOperation.allowSceneActivation = true;

        }
        else
        {
            LogUtils.d(TAG, "sceneNameAb = " + sceneNameAb + " sceneName = " + sceneName);
        }

        LogUtils.i(TAG, "LoadSceneFromAB2 load finish");

    }

    /// <summary>
    /// Reports bundle download progress on the 0–10 part of the bar: progress 0.5 gives round(0.5 *
    /// 100 * 0.1) = 5. Reports from a bot that is no longer current, and reports during the scene
    /// load, are dropped.
    /// </summary>
    private void OnSceneABLoadProgress(float progress, int oldBotId)
    {
        if(mCurrentBotResInfos.botId != oldBotId)
        {
            LogUtils.d(TAG, "old robot....");
            return;
        }
        if (m_isLoadingScene)
        {
            return;
        }

        EventDispatcher.Instance.Dispatch("On_load_scene_progress", Mathf.Round(progress * 100 * m_sceneABPercentage));
    }

    private void OnLoadSceneABFinish(string sName)
    {
    }

    /// <summary>
    /// Loads the local "ModelInstance" resource and builds an "Avatar" model for it through
    /// GameObjectModelGenerator.
    /// </summary>
    public void InitScene2()
    {
        GameObject sceneGameObj = ResourceUtils.loadResouceLocal("ModelInstance", string.Empty, "GameObject") as GameObject;
        GameObjectModel gom = GameObjectModelGenerator.InitGameObjectModel("Avatar", sceneGameObj);
    }

    /// <summary>
    /// Follows ObjAndTypes from "ModelInstance" to the data center's "ModelInstance" model. It then
    /// assigns the current AvatarInfo to the bindable avatarInfo of that model's first
    /// AvatarSkinComponentModel.
    /// </summary>
    private void ShowAvatar()
    {
        LogUtils.d("dev debug Unity Res::UASceneManager ShowAvatar only ~");


        string resSDM;
        bool reTmpSDM = mSceneDataModel.ObjAndTypes.TryGetValue("ModelInstance", out resSDM);
        LogUtils.d("dev debug Unity Res::UASceneManager ===resSDM===>" + reTmpSDM);
        if (reTmpSDM)
        {
            GameObjectModel gom;
            scenes.TryGetValue(resSDM, out gom);
            GameObjectModel womRes;
            bool returnValue = pelnetroDataCenter.mGameObjectModels.TryGetValue("ModelInstance", out womRes);
            LogUtils.d("dev debug Unity Res::UASceneManager ===resAva===>" + returnValue);
            if (returnValue)
            {
                List<IBindable> listRes;
                bool returnListRes = womRes.mComponents.TryGetValue("AvatarSkinComponentModel", out listRes);
                if (returnListRes)
                {

                    BindableValue<AvatarSkinComponentModel> bomRes = listRes[0] as BindableValue<AvatarSkinComponentModel>;
                    LogUtils.d("dev debug Unity Res::UASceneManager going to show Avatar");
                    bomRes.value.avatarInfo.value = self.GetCurAvatarInfo();
                }
            }
        }
    }

    private void OnDisableBackBtn(bool flag)
    {
        LogUtils.d(TAG, "OnDisableBackBtn--->" + flag);
        m_disableBackFlag = flag;
    }

    private void Update()
    {
        // On Android, Unity reports the system back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LogUtils.d(TAG, "physics back btn down");
            bool handleByLua = false;
            // Walks the listeners from last added to first, so the most recently registered one
            // gets the key first; the first that returns true stops the walk.
            for (int i = mKeyEventListeners.Count - 1; i >= 0; i--)
            {
                try
                {
                    WeakReference wo = mKeyEventListeners[i];
                    if (wo != null && wo.IsAlive)
                    {
                        object o = wo.Target;
                        if (o is IKeventProcessor)
                        {
                            LogUtils.d(TAG, "dev debug unity keyevent o = " + o);
                            handleByLua |= ((IKeventProcessor) o).OnKeyEvent();
                            if (handleByLua)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception from one listener is logged and the walk continues with the
                    // next one.
                    LogUtils.d(TAG, e.ToString());
                }
            }

            // Falls back to the exit flow only when no listener handled the key.
            if (!handleByLua)
            {
                OnClickExitBtn();
            }    
        }

        // Polled every frame, so the offline toast and event come within a frame of losing the
        // network.
        IsNetworkReachability();
            
    }

    //网络状态监听
    public bool IsNetworkReachability()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                if (!m_networkFlag)
                {
                    m_networkFlag = true;
                }
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                if (!m_networkFlag)
                {
                    m_networkFlag = true;
                }
                return true;
            case NetworkReachability.NotReachable:
                if (m_networkFlag)
                {
                    LogUtils.d(TAG, "m_networkFlag--->" + m_networkFlag);
                    m_networkFlag = false;
                    PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
                    EventDispatcher.Instance.Dispatch("On_network_error");
                }
                return false;
            default:
                m_networkFlag = false;
                return false;
        }
    }

    /// <summary>
    /// Leaves the character view: it pauses the app, reports, hides the Model layer, stops audio,
    /// animation and tasks, and closes the outer frame. The whole flow is skipped while back is
    /// disabled.
    /// </summary>
    public void OnClickExitBtn()
    {
        if (m_disableBackFlag)
        {
            return;
        }
        LogUtils.d(TAG, "====OnClickBackBtn====");
        EventDispatcher.Instance.Dispatch("On_app_pause", true);

        BeaconReport(UniConfig.PAGE_CHARACTER_INTIMACY, "intimacy_enter",
            new string[]{UInfoUtils.GetIntimacy().ToString()});

        int modelMask = LayerMask.NameToLayer("Model");
        // Clears only the Model layer's bit in the main camera mask; if that layer is 8, bit 0x100
        // is cleared and the other layers stay visible.
        Camera.main.cullingMask &= ~(1 << modelMask);
        UniConfig.SetBeconSourcePage(UniConfig.PAGE_APP);
        BridgeUtils.ReportClick("04", 200);
        {
            GameObject robot = GameObject.FindGameObjectWithTag("ModelInstance");
            if (robot)
            {
                RobotAudioPlayer player = robot.GetComponent<RobotAudioPlayer>();
                player.StopAll();
            }

            GameObject objRo = GameObject.FindGameObjectWithTag("Robot");
            if (objRo)
            {
                ModelAnimation.ModelAnimator mam = objRo.GetComponent<ModelAnimation.ModelAnimator>();
                if (mam)
                {
                    mam.ResetToIdle();
                }
            }

            //关闭dance task
            if (SpeechActionTaskManager.GetInstance().GetCurTaskType() == 7)
            {
                SpeechActionTask speechActionTask = SpeechActionTaskManager.GetInstance().GetCurTask();
                if (speechActionTask != null)
                {
                    LogUtils.d(TAG, "dance task is running, going to stop it ");
                    speechActionTask.Stop(string.Empty);
                }
            }

            EventDispatcher.Instance.Dispatch("on_hide_shop", UniConfig.ITEM_TYPE.GIFT);

            EventDispatcher.Instance.Dispatch("on_click_exit");
            Tts.TtsPlayer.GetInstance().Stop();
            SpeechActionTaskManager.GetInstance().ClearAllTasks();

            BridgeUtils.CloseOutterMainFrame();
        }
    }

    /// <summary>
    /// Callers keep the WeakReference instance they pass, because RemoveKeyEventListener matches by
    /// that same instance.
    /// </summary>
    public void AddKeyEventListener(WeakReference wr)
    {
        this.mKeyEventListeners.Add(wr);
    }

    /// <summary>
    /// WeakReference does not override Equals, so only the identical instance passed to
    /// AddKeyEventListener is removed.
    /// </summary>
    public void RemoveKeyEventListener(WeakReference wr)
    {
        this.mKeyEventListeners.Remove(wr);
    }

    /// <summary>
    /// Clears the loading flag and the scene name, so the next LoadSceneDirectly2 picks the scene
    /// from the database again. Stopping coroutines ends any progress loop still running.
    /// </summary>
    public void Destory()
    {
        LogUtils.d(TAG, "UASceneManager Destory()-----");

        m_isLoadingScene = false;

        self.mCurSceneName = string.Empty;
        LogUtils.d(TAG, UniConfig.TAG_FILTER + "OnDestroy");
        StopAllCoroutines();
        AssetManager.Instance.RemoveSceneAssets();
    }

    /// <summary>
    /// Runs the Lua touch test only when ifExecTestFunction is set; init calls this last.
    /// </summary>
    private void execFunctionTest()
    {
        if (ifExecTestFunction)
        {
            LogUtils.d(TAG, UniConfig.TAG_FILTER + "execFunctionTest start");
            LuaTestManager.GetInstance().ExecLuaTouchTest();
            LogUtils.d(TAG, UniConfig.TAG_FILTER + "execFunctionTest end");
        }
    }

    /// <summary>
    /// 监听 lua 事件
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("on_lua_test", OnLuaEventTest);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("on_lua_test", OnLuaEventTest);
    }

    public void OnLuaEventTest()
    {
        LogUtils.d(TAG, UniConfig.TAG_FILTER + "receive event from lua");
    }

    /// <summary>
    /// Always reports with the app page as the source page and an empty string for the third
    /// argument.
    /// </summary>
    private void BeaconReport(string scene, string eventId, string[] sParams)
    {
        PelneTroBridge.GetInstance().beaconReport(scene, UniConfig.PAGE_APP, "", eventId, sParams);
    }
}
