/*
 * Runs the character loading screen: it asks the server for user and resource info, works out how
 * much must be downloaded, prompts for or starts the download, shows progress, then hands the
 * current bot's resources to the scene manager for loading. Dispatcher events registered in
 * OnEnable drive the work; handlers that touch the UI are queued onto the main thread through
 * Loom. As each resource zip arrives, it is unzipped and its config is parsed by a per-type
 * handler in compleDelegatePer into the avatar, scene and item caches. The wallpaper process skips
 * downloading and loads from the cache. The offline path builds resource info by hand and, if
 * nothing was ever downloaded, first parses configs bundled in streaming assets.
 * mCurrentBotResInfos is the shared record that is downloaded, flagged broken and finally loaded;
 * m_hasSend stops duplicate requests.
 */
using Manager.EventManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniNetWork;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/**
 *  Unity 端加载界面控制类
 */
public class LoadingPanel : MonoBehaviour, IKeventProcessor
{
    /// <summary>
    /// Prefix for every log line from this panel; some calls pass it as a separate tag argument and
    /// others concatenate it into the message text.
    /// </summary>
    private const string TAG = "tmx Unity--->LoadingPanel ";

    /// <summary>
    /// Slider driven from 0 to 1: downloaded megabytes divided by m_total during download, or the
    /// scene-load percentage times 0.01 during loading.
    /// </summary>
    [SerializeField]
    private Slider m_ProgressBar;

    /// <summary>
    /// Status line whose text is set to an updating, paused or loading message depending on the
    /// phase.
    /// </summary>
    [SerializeField]
    private Text m_ProgressBarTxt;

    /// <summary>
    /// Shows "done M/total M" while downloading and "n%" while a scene loads; hidden on every error
    /// path.
    /// </summary>
    [SerializeField]
    private Text m_ProgressBarPercentageTxt;

    /// <summary>
    /// Only ever hidden here, when a retry is tapped with the network reachable.
    /// </summary>
    [SerializeField]
    private GameObject m_noNetworkSign;

    /// <summary>
    /// Shown by every error and stop handler and hidden again as soon as download or scene progress
    /// arrives.
    /// </summary>
    [SerializeField]
    private GameObject m_tryAgainBtn;

    /// <summary>
    /// The visible back button; HideBackBtn and ShowBackBtn toggle it together with
    /// m_backBtnRealClick.
    /// </summary>
    [SerializeField]
    private GameObject m_backBtn;

    /// <summary>
    /// Separate click area for the back action, switched on and off alongside m_backBtn.
    /// </summary>
    [SerializeField]
    private GameObject m_backBtnRealClick;

    /// <summary>
    /// Total size in megabytes, rounded to one decimal, set in OnGetRes from the server's
    /// totalFileSize; it is the denominator for the download progress bar and stays 0 until
    /// OnGetRes runs.
    /// </summary>
    private float m_total = 0f;
    private float m_progressValue = 0f;
    /// <summary>
    /// Byte counts are multiplied by this twice, then scaled by 10, rounded and scaled by 0.1 to
    /// give a one-decimal megabyte figure; e.g. 10,485,760 bytes × 0.00097 × 0.00097 ≈ 9.866, ×10
    /// rounds to 99, giving 9.9.
    /// </summary>
    private float m_1Divide1024 = 0.00097f;
    /// <summary>
    /// Bot resource record this panel acts on: set from the first server entry in OnGetRes, from
    /// the cache in the wallpaper path, or built by hand offline; it is passed to StartDownload and
    /// LoadSceneDirectly2 and flagged isBroken when unzip or parsing fails.
    /// </summary>
    private BotResInfos mCurrentBotResInfos;
    /// <summary>
    /// Latest downloaded byte count per resource URL; progress sums all values, and a finished
    /// resource is overwritten with its full zip size so it keeps counting. Cleared when the bot id
    /// changes or the panel exits.
    /// </summary>
    private Dictionary<string, int> m_downloadingDic = new Dictionary<string, int>();
    /// <summary>
    /// Holds a byte count while OnGetRes adds up missing resources, then is overwritten in place
    /// with the megabyte figure.
    /// </summary>
    private float m_needToDownloadSize = 0f;
    /// <summary>
    /// Set once OnGetRes has run; a retry then restarts the download directly instead of sending
    /// the user-info request again.
    /// </summary>
    private bool m_hasServerCallback = false;
    /// <summary>
    /// Guards SendRequest so the user-info request goes out once; reset on pause, on retry and on
    /// destroy.
    /// </summary>
    private bool m_hasSend = false;

    /// <summary>
    /// Per-bot loading images; OnUpdateBotId shows at most one of them, picked by the current bot
    /// id.
    /// </summary>
    [SerializeField]
    private Image m_loadingImg14005;

    [SerializeField]
    private Image m_loadingImg14004;

    [SerializeField]
    private Image m_loadingImg14007;

    [SerializeField]
    private Image m_loadingImg14008;

    /// <summary>
    /// Holds the running WaitOneFrame coroutine so that coroutine can stop itself by reference.
    /// </summary>
    private System.Collections.IEnumerator mCoroutine;
    /// <summary>
    /// Makes LateUpdate send the wallpaper-preview-ready call at most once per panel instance.
    /// </summary>
    private bool m_isWallpaperReady = false;
    /// <summary>
    /// Post-unzip handlers keyed by resource type; each takes the bot id and the resource, parses
    /// that resource's config file and returns 0 on success or -1 on failure. A nonzero result
    /// makes OnResInfoComplete flag the current bot broken. Being a field initializer, the lambdas
    /// can reach only static members, hence the const TAG and static OnBotCfgErr.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<jce.UniAvataResourceType, System.Func<int, ResInfo, int>> compleDelegatePer = new System.Collections.Generic.Dictionary<jce.UniAvataResourceType, System.Func<int, ResInfo, int>>{{ jce.UniAvataResourceType.UAVATA_RESOURCE_TYPE_UI, new System.Func<int, ResInfo, int>( (botId, resInfo) =>{ 
            // The config path is derived from bot id and resource; image files named in it are
            // resolved against the bot's resource folder for this avcVersion.
            string cfgLocalPath = ResourceUtils.GetCfgPathStr (botId, resInfo);
            string resPath = ResourceUtils.GetResPathStr (botId, resInfo.avcVersion);
            LogUtils.i (TAG + "UAVATA_RESOURCE_TYPE_UI cfgPath = " + cfgLocalPath);
            try {
                string cfgJson = File.ReadAllText (cfgLocalPath);
                LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);
                Dictionary<string,object> loadingUiDict =  MiniJSON.Json.Deserialize (cfgJson) as Dictionary<string, object>;
                LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_SCENE dict = " + loadingUiDict);
                object loadingUiObj;
                // Only a config with a "loadingUi" object raises an event; anything else does
                // nothing and still reports success.
                if (loadingUiDict != null && loadingUiDict.TryGetValue ("loadingUi", out loadingUiObj)) {
                    Dictionary<string,object> descProDict = loadingUiObj as Dictionary<string,object>;
                    // Builds folder + "/" + name + "." + suffix, so a folder "res/1", descImage
                    // "bg" and suffix "png" give "res/1/bg.png".
                    string descImagePath = resPath + "/" + Convert.ToString (descProDict ["descImage"]) + "." + Convert.ToString (descProDict ["descImageSuffix"]);
                    UaUiEvent uiEvent = new UaUiEvent ();
                    uiEvent.eventId = 0;
                    uiEvent.descImagePath = descImagePath;

                    string descTextImagePath = resPath + "/" + Convert.ToString (descProDict ["descTextImage"]) + "." + Convert.ToString (descProDict ["descTextImageSuffix"]);
                    uiEvent.descTextImagePath = descTextImagePath;
                    LogUtils.i (TAG, "going to raise UiEvent");
                    // Both image paths travel in one UaUiEvent with eventId 0, for whatever
                    // listens on UniEventManager to display.
                    UniEventManager.Instance.Raise (uiEvent);
                }
            }catch(Exception e){
                // Failures in the UI config are only logged; the handler returns 0 either way, so
                // a bad UI config never marks the bot broken.
                LogUtils.i (TAG, " error msg: " + e.Message);
            }
            return 0;
        } )},{ jce.UniAvataResourceType.UAVATA_RESOURCE_TYPE_SCENE, new Func<int,ResInfo,int>( (botId,resInfo) =>{ 
            SceneInfos scenes = new SceneInfos ();
            LogUtils.i (TAG + "UAVATA_RESOURCE_TYPE_SCENE cfgPath = " + ResourceUtils.GetCfgPathStr (botId, resInfo));
            string defaultSceneName = string.Empty;
            try {
                string cfgJson = File.ReadAllText (ResourceUtils.GetCfgPathStr (botId, resInfo));
                LogUtils.i (TAG + "UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);
                Dictionary<string,object> sceneDict =  MiniJSON.Json.Deserialize (cfgJson) as Dictionary<string, object>;
                LogUtils.i (TAG + "UAVATA_RESOURCE_TYPE_SCENE sceneDict = " + sceneDict + " " + sceneDict.Count + " " + sceneDict.Keys + " " + sceneDict.Values);
                // Each top-level key is one scene; entries whose value is not a JSON object are
                // skipped.
                foreach (KeyValuePair<string,object> pair in sceneDict) {
                    SceneInfo sceneInfo = new SceneInfo ();
                    Dictionary<string,object> sceneInfoJson = pair.Value as Dictionary<string,object>;
                    LogUtils.i (TAG + "sceneInfoJson = " + sceneInfoJson);
                    if (sceneInfoJson == null) {
                        continue;
                    }
                    sceneInfo.avcVersion = resInfo.avcVersion;
                    sceneInfo.sceneNameAlias = Convert.ToString (sceneInfoJson ["sceneNameAlias"]);
                    sceneInfo.sceneName = Convert.ToString (sceneInfoJson ["sceneName"]);
                    sceneInfo.sceneNameFile = Convert.ToString (sceneInfoJson ["sceneNameFile"]);
                    // When several scenes carry isDefault 1, the last one seen becomes the
                    // default.
                    sceneInfo.isDefault = Convert.ToInt32 (sceneInfoJson ["isDefault"]);
                    if (sceneInfo.isDefault == 1) {
                        defaultSceneName = sceneInfo.sceneName;
                    }
                    LogUtils.i (TAG + "sceneInfo = " + sceneInfo);
                    scenes.infos.Add (pair.Key, sceneInfo);
                }
                // Scene infos are saved only after the whole loop; an exception before this leaves
                // nothing saved and returns -1.
                SceneInfoCacheUtils.GetInstance ().SaveSceneInfos (scenes);
            } catch (Exception e) {
                LogUtils.i (TAG + " err msg:" + e.Message);
                LogUtils.i (TAG + "UAVATA_RESOURCE_TYPE_SCENE OnErr");
                return -1;
            }
            LogUtils.i (TAG + "default scene name:" + defaultSceneName);
            // The scene manager's current scene is replaced only when a default scene was found.
            if (!string.IsNullOrEmpty (defaultSceneName)) {
                UASceneManager.self.mCurSceneName = defaultSceneName;
            }
            return 0;
        } )},{ jce.UniAvataResourceType.UAVATA_RESOURCE_TYPE_BOT, new Func<int, ResInfo, int>( (botId, resInfo) =>{ 
            // The avatar record starts with the bot id and the resource's avcVersion and is filled
            // section by section; any missing or malformed section ends parsing with OnBotCfgErr's
            // -1.
            AvatarInfo avatarInfo = new AvatarInfo ();
            avatarInfo.botId = botId;
            avatarInfo.avcVersion = resInfo.avcVersion;
            LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_BOT cfgPath = " + ResourceUtils.GetCfgPathStr (botId, resInfo));
            try {
                string cfgJson = File.ReadAllText (ResourceUtils.GetCfgPathStr (botId, resInfo));
                LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_BOT botId = " + botId + ", cfgJson = " + cfgJson);
                Dictionary<string,object> cfgDict =  MiniJSON.Json.Deserialize (cfgJson) as Dictionary<string,object>;
                if (cfgDict == null) {
                    LogUtils.i (TAG, cfgJson + " convert to dict is null");
                    return OnBotCfgErr ();
                }
                LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_BOT botId = " + botId + " " + cfgDict);
                // The config is keyed by the bot id as a string, e.g. bot 14004 reads key "14004";
                // a missing key throws and lands in the catch below.
                Dictionary<string,object> avatarInfoJson = cfgDict [Convert.ToString (botId)] as Dictionary<string,object>;
                if (avatarInfoJson == null) {
                    LogUtils.i (TAG, cfgJson + " dict get " + botId + " to avatarInfoJson is null");
                    return OnBotCfgErr ();
                }
                Dictionary<string,object> rigInfoJson = avatarInfoJson ["rig"] as Dictionary<string,object>;
                LogUtils.i (TAG, "===rigInfoJson==>" + rigInfoJson);
                if (rigInfoJson == null) {
                    LogUtils.i (TAG + cfgJson + " avatarInfoJson get rig to rigInfoJson is null " + avatarInfoJson ["rig"] + avatarInfoJson ["rig"].GetType ());
                    return OnBotCfgErr ();
                }
                // The rig section is only checked for presence; the stored rig info keeps empty
                // names.
                RigInfo rigInfo = new RigInfo () {
                    rigNameAlias = string.Empty,
                    rigName = string.Empty,
                    rigNameFile = string.Empty
                };
                avatarInfo.avatarRigInfo = rigInfo;
                Dictionary<string,object> suitInfoJson = avatarInfoJson ["suit"] as Dictionary<string,object>;
                LogUtils.i (TAG, "==>suitJson==>" + suitInfoJson);
                if (suitInfoJson == null) {
                    LogUtils.i (TAG, cfgJson + " avatarInfoJson get suit to suitJson is null");
                    return OnBotCfgErr ();
                }
                // A single suit entry that is not a JSON object aborts the whole bot config.
                foreach (KeyValuePair<string, object> suitPair in suitInfoJson) {
                    Dictionary<string, object> suitJson = suitPair.Value as Dictionary<string, object>;
                    if (suitJson == null) {
                        LogUtils.i (TAG, cfgJson + " " + suitPair.Value + " to suitInfoJson is null");
                        return OnBotCfgErr ();
                    }
                    // Keys read by indexer must exist; a missing one throws and fails the whole
                    // bot config through the catch.
                    SuitInfo suitInfo = new SuitInfo () {
                        suitNameAlias = Convert.ToString (suitJson ["suitNameAlias"]),
                        suitName = Convert.ToString (suitJson ["suitName"]),
                        suitNameFile = Convert.ToString (suitJson ["suitNameFile"]),
                        isDefault = Convert.ToInt32 (suitJson ["isDefault"])
                    };
                    LogUtils.i (TAG, " suitInfo++++" + suitInfo.ToString ());
                    // The default suit is copied into its own record; a later suit with isDefault
                    // 1 replaces an earlier one.
                    if (suitInfo.isDefault == 1) {
                        avatarInfo.defaultSuitInfo = new AvatarSuitInfo ();
                        avatarInfo.defaultSuitInfo.suitName = suitInfo.suitName;
                        avatarInfo.defaultSuitInfo.suitNameAlias = suitInfo.suitNameAlias;
                        avatarInfo.defaultSuitInfo.suitNameFile = suitInfo.suitNameFile;
                    }
                    avatarInfo.avatarSuitInfos.Add (suitPair.Key, suitInfo);
                }
                Dictionary<string, object> actionInfoJson = avatarInfoJson ["action"] as Dictionary<string, object>;
                LogUtils.i (TAG, "==>actionJson==>" + actionInfoJson);
                if (actionInfoJson == null) {
                    LogUtils.i (TAG, cfgJson + "get action to actionJson is null");
                    return OnBotCfgErr ();
                }
                foreach (KeyValuePair<string, object> actionPair in actionInfoJson) {
                    Dictionary<string, object> actionJson = actionPair.Value as Dictionary<string, object>;
                    if (actionJson == null) {
                        LogUtils.i (TAG, cfgJson + " " + actionPair.Value + " to actionInfoJson is null");
                        return OnBotCfgErr ();
                    }
                    ActionInfo actionInfo = new ActionInfo () {
                        actionNameAlias = Convert.ToString (actionJson ["actionNameAlias"]),
                        actionName = Convert.ToString (actionJson ["actionName"]),
                        actionNameFile = Convert.ToString (actionJson ["actionNameFile"]),
                        cameraName = Convert.ToString (actionJson ["cameraName"]),
                        actionGroupName = actionJson.GetStringValue ("actionGroupName")
                    };
                    LogUtils.i (TAG, "==actionInfo.toString()=" + actionInfo);
                    avatarInfo.avatarActionInfos.Add (actionPair.Key, actionInfo);
                }
                // The effect section is not null-checked; if it is missing or not an object, the
                // loop throws and the catch returns -1.
                Dictionary<string,object> effectJsonList = avatarInfoJson["effect"] as Dictionary<string,object>;
                foreach (KeyValuePair<string, object> effectPair in effectJsonList) {
                    Dictionary<string, object> effectJson = effectPair.Value as Dictionary<string, object>;
                    EffectInfo effectInfo = new EffectInfo ();
                    effectInfo.effectName = effectJson.GetStringValue ("effectName");
                    effectInfo.effectNameFile = effectJson.GetStringValue ("effectNameFile");
                    effectInfo.effectNameAlias = effectJson.GetStringValue ("effectNameAlias");
                    avatarInfo.effectInfos.Add (effectInfo);
                }
            } catch (Exception e) {
                LogUtils.e (TAG, " ERROR MSG: " + e.Message);
                return OnBotCfgErr ();
            }
                
            // Reached only when every section parsed: the avatar becomes current in the scene
            // manager and is saved to the avatar cache.
            UASceneManager.self.SetCurAvatarInfo (avatarInfo);
            AvatarInfoCacheUtils.GetInstance ().SaveAvatarInfo (avatarInfo);
            return 0;
        } )},{ jce.UniAvataResourceType.UAVATA_RESOURCE_TYPE_PROPS, new System.Func<int, ResInfo, int> ((botId, resInfo) => { 
            LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_PROPS cfgPath = " + ResourceUtils.GetCfgPathStr (botId, resInfo));
            try {
                string cfgJson = File.ReadAllText (ResourceUtils.GetCfgPathStr (botId, resInfo));
                LogUtils.i (TAG, "UAVATA_RESOURCE_TYPE_PROPS---->" + cfgJson);
                // Item parsing and storage are left to ItemInfoCacheUtils; any exception there
                // returns -1.
                ItemResInfo itemResInfo = ItemInfoCacheUtils.GetInstance ().JsonToData (botId, cfgJson);
                ItemInfoCacheUtils.GetInstance ().SaveItemResInfo (botId, itemResInfo);
            } catch (Exception e) {
                LogUtils.e (TAG, "UAVATA_RESOURCE_TYPE_PROPS error msg: " + e.Message);
                return -1;
            }
            return 0;
        } )}};

        /// <summary>
        /// Static so the field-initializer lambdas can call it; it logs and returns -1 as the
        /// handler result.
        /// </summary>
        private static int OnBotCfgErr ()
        {
            LogUtils.e (TAG, "UAVATA_RESOURCE_TYPE_BOT OnErr");
            return -1;
        }

        #region UNITY LIFE CYCLE

        /// <summary>
        /// Initializes the scene manager if needed, registers this panel for key events through a
        /// weak reference, and sets the beacon source page for later reports.
        /// </summary>
        void Awake ()
        {
			if (!UASceneManager.HasInit) {
				UASceneManager.self.init ();
				LogUtils.i (TAG, "init UASceneManager in LoadingPanel.cs");
			}
			UASceneManager.self.AddKeyEventListener (new System.WeakReference (this));
			UniConfig.SetBeconSourcePage (UniConfig.PAGE_CHARACTER_LOADING);
		}


        /// <summary>
        /// Polls the native fix once a second until it reports success; an exception also ends the
        /// loop, so it never retries after a throw.
        /// </summary>
        IEnumerator BeginFix()
        {
            while (true)
            {
                try
                {
                    if (FixAndroidPCrash())
                    {
                        Debug.Log("FixAndroidPCrash Success");
                        break;
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log("FixAndroidPCrash Error ! " + e.ToString());
                    break;
                }
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Calls the static Java method TryFix through AndroidJavaClass and returns its boolean;
        /// the using block disposes of the Java class handle.
        /// </summary>
        public bool FixAndroidPCrash()
        {
            using (var lol = new AndroidJavaClass("com.tencent.nbf.unitycore.FixAndroidPCrash"))
            {
                return lol.CallStatic<bool>("TryFix");
            }
        }

        /// <summary>
        /// Unity runs OnEnable before Start, so the dispatcher listeners are in place before the
        /// first request is sent.
        /// </summary>
        void Start ()
        {
            LogUtils.i (TAG, "====start=====");
            StartCoroutine(BeginFix());
            SendRequest();
        }

        /// <summary>
        /// Listeners follow the component's enabled state: added here and removed in OnDisable.
        /// </summary>
        void OnEnable ()
        {
            InitEvent ();
        }

        void OnDisable ()
        {
            RemoveEvent ();
        }

        /// <summary>
        /// The type arguments and handlers here must match RemoveEvent exactly, or the removal
        /// there leaves a handler attached.
        /// </summary>
        void InitEvent ()
        {
            LogUtils.i (TAG, "-----InitEvent-----");
            EventDispatcher.Instance.AddListener<List<BotResInfos>,long> ("on_get_res", OnGetRes);
            EventDispatcher.Instance.AddListener<ResInfo,int,int> ("on_res_size_progress", OnResInfoSizeProgress);
            EventDispatcher.Instance.AddListener<ResInfo,string> ("on_res_complete", OnResInfoComplete);
            EventDispatcher.Instance.AddListener<BotResInfos> ("on_character_complete", OnBotResInfosComplete);
            EventDispatcher.Instance.AddListener ("stop_download", OnStopDownload);
            EventDispatcher.Instance.AddListener ("on_all_character_complete", OnAllComplete);
            EventDispatcher.Instance.AddListener<float> ("On_load_scene_progress", OnSceneLoading);
            EventDispatcher.Instance.AddListener ("On_network_error", OnNetworkError);
			EventDispatcher.Instance.AddListener<int> ("on_update_botId", OnUpdateBotId);
			EventDispatcher.Instance.AddListener ("on_get_res_error", OnGetResError);
            EventDispatcher.Instance.AddListener<long> ("on_download_error", OnDownloadError);
            EventDispatcher.Instance.AddListener ("on_update_account_info", OnUpdateAccountInfo);
			EventDispatcher.Instance.AddListener ("on_offline_or_network_error", OnOffline);
            EventDispatcher.Instance.AddListener ("on_resp_null", OnRespError);
        }

        void RemoveEvent ()
        {
            LogUtils.i (TAG, "-----RemoveEvent-----");
            EventDispatcher.Instance.RemoveListener<List<BotResInfos>,long> ("on_get_res", OnGetRes);
            EventDispatcher.Instance.RemoveListener<ResInfo,int,int> ("on_res_size_progress", OnResInfoSizeProgress);
            EventDispatcher.Instance.RemoveListener<ResInfo,string> ("on_res_complete", OnResInfoComplete);
            EventDispatcher.Instance.RemoveListener<BotResInfos> ("on_character_complete", OnBotResInfosComplete);
            EventDispatcher.Instance.RemoveListener ("stop_download", OnStopDownload);
            EventDispatcher.Instance.RemoveListener ("on_all_character_complete", OnAllComplete);
            EventDispatcher.Instance.RemoveListener<float> ("On_load_scene_progress", OnSceneLoading);
            EventDispatcher.Instance.RemoveListener ("On_network_error", OnNetworkError);
			EventDispatcher.Instance.RemoveListener<int> ("on_update_botId", OnUpdateBotId);
			EventDispatcher.Instance.RemoveListener ("on_get_res_error", OnGetResError);
            EventDispatcher.Instance.RemoveListener<long> ("on_download_error", OnDownloadError);
            EventDispatcher.Instance.RemoveListener ("on_update_account_info", OnUpdateAccountInfo);
			EventDispatcher.Instance.RemoveListener ("on_offline_or_network_error", OnOffline);
            EventDispatcher.Instance.RemoveListener ("on_resp_null", OnRespError);
        }

        /// <summary>
        /// Clears the send and wallpaper-ready flags and drops the dispatcher listeners.
        /// </summary>
        void OnDestroy ()
        {
            m_hasSend = false;
            m_isWallpaperReady = false;
            RemoveEvent ();
        }

        private void OnApplicationFocus (bool hasFocus)
        {
            LogUtils.i (TAG, "hasFocus---->" + hasFocus);
        }

        /// <summary>
        /// Returning to the foreground re-sends the request and shows either the retry button or
        /// the progress widgets, depending on reachability; going to the background clears the send
        /// flag and all downloads, so the next resume starts over.
        /// </summary>
        private void OnApplicationPause (bool pauseStatus)
        {
            LogUtils.i (TAG, "pauseStatus---->" + pauseStatus);

            //返回前台
			if (!pauseStatus) {
				SendRequest ();
				bool isNetworkAvaible = NetworkUtils.IsNetworkReachable ();

				if (m_tryAgainBtn) {
					m_tryAgainBtn.SetActive (!isNetworkAvaible);
				}

				m_ProgressBar.gameObject.SetActive (isNetworkAvaible);
				m_ProgressBarTxt.gameObject.SetActive (isNetworkAvaible);
				m_ProgressBarPercentageTxt.gameObject.SetActive (isNetworkAvaible);

			} else {
				m_hasSend = false;
				LogUtils.i (TAG, "clear res in LoadingPanel");
				Singleton<BotResDownloadManager>.Instance.ClearAll ();
			}
		}

		/// <summary>
		/// Clears the avatar and item caches and hides the back button before any path runs. In the
		/// wallpaper process it takes bot, version and scene from the cached wallpaper info and
		/// loads at once, with no request; otherwise it sends the user-info request once per
		/// m_hasSend cycle.
		/// </summary>
		private void SendRequest ()
		{
			AvatarInfoCacheUtils.GetInstance ().ClearAvatarInfo ();
			ItemInfoCacheUtils.GetInstance ().ClearItemCache ();
			HideBack ();
			bool isWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
			if (isWallPaperProcess) {
				WallpaperInfo info = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
				// Without cached wallpaper info, nothing is loaded or requested.
				if (info == null) {
                    LogUtils.e (TAG, "wall paper info is null....");
					return;
				}
				int botId = info.botId;
				int avcVersion = info.avcVersion;
				string sceneName = info.currentSceneName;
				UASceneManager.self.mCurSceneName = sceneName; 
                LogUtils.i (TAG, "--sceneName-->" + UASceneManager.self.mCurSceneName);
				// The resource record comes from the local cache by bot id and avcVersion;
				// OnAllComplete then loads it directly.
				mCurrentBotResInfos = BotResourceInfoCacheUtil.GetInstance().GetResInfos(botId, avcVersion);
				OnAllComplete ();
				return;
			}

			if (m_hasSend) {
				LogUtils.i (TAG, "has sent request.....");
				return;
			}

			m_hasSend = true;

			// This id is only logged; the request below reads the bot id again.
			int mBotId = UInfoUtils.GetBotId ();
			LogUtils.i (TAG, "-first time-->" + mBotId);

			// Nothing is awaited here; results come back only through the dispatcher events
			// registered in InitEvent.
			LoadingUIManager.GetInstance ().SendGetUserInfoRequest (UInfoUtils.GetBotId (), UInfoUtils.GetUid ());
		}

		/// <summary>
		/// Dispatcher callbacks are queued onto the main thread through Loom, since Unity objects
		/// may only be touched there.
		/// </summary>
		private void OnGetResError ()
		{
			Loom.QueueOnMainThread (() => {
				LogUtils.e (TAG, "resource return error");
				m_tryAgainBtn.SetActive (true);
				m_ProgressBar.gameObject.SetActive (false);
				m_ProgressBarTxt.gameObject.SetActive (false);
				m_ProgressBarPercentageTxt.gameObject.SetActive (false);
			});
		}

		private void OnNetworkChange (string status)
		{
			if (status.ToLower () == "notReachable".ToLower ()) {
				OnNetworkError ();
			}
		}

		/// <summary>
		/// Tells the native side the view is ready, at most once per process, then swaps the
		/// progress widgets for the retry button.
		/// </summary>
		private void OnRespError ()
		{
            LogUtils.i (TAG, "-----OnRespError-------");
            Loom.QueueOnMainThread(() =>
            {
                //通知一下原生那边ready了.
                MarkNativeReady();
                m_tryAgainBtn.SetActive(true);
                m_ProgressBar.gameObject.SetActive(false);
                m_ProgressBarTxt.gameObject.SetActive(false);
                m_ProgressBarPercentageTxt.gameObject.SetActive(false);
            });   
		}

        private IEnumerator WaitOneFrameWhenRespError()
        {
            yield return AssetItemCoroutineUtils.endOfFrame;
            m_tryAgainBtn.SetActive(true);
            m_ProgressBar.gameObject.SetActive(false);
            m_ProgressBarTxt.gameObject.SetActive(false);
            m_ProgressBarPercentageTxt.gameObject.SetActive(false);
            StopCoroutine(mCoroutine);
        }

		/// <summary>
		/// Defers the check to the end of the frame and keeps the coroutine in mCoroutine so it can
		/// stop itself.
		/// </summary>
		private void OnNetworkError ()
		{
            LogUtils.i (TAG, "OnNetworkError-------");
            mCoroutine = WaitOneFrame();
            StartCoroutine(mCoroutine);
		}

        private IEnumerator WaitOneFrame()
        {
            yield return AssetItemCoroutineUtils.endOfFrame;
            // The retry button appears only if the network is still unreachable when the frame
            // ends.
            if (!NetworkUtils.IsNetworkReachable())
            {
                m_tryAgainBtn.SetActive(true);
                m_ProgressBar.gameObject.SetActive(false);
                m_ProgressBarTxt.gameObject.SetActive(false);
                m_ProgressBarPercentageTxt.gameObject.SetActive(false);
            }
            StopCoroutine(mCoroutine);
        }

        /// <summary>
        /// On the main thread: a bot id different from UniConfig.BOTID drops per-URL progress, the
        /// new id is stored, native readiness is signalled 0.3 s later, the current bot's loading
        /// image is shown, and a login request is sent.
        /// </summary>
        private void OnUpdateBotId (int botIdFromServer)
		{
			Loom.QueueOnMainThread (() => { 
                if (botIdFromServer != UniConfig.BOTID) {
					LogUtils.i (TAG, "different botId, so need to destory res...");
					m_downloadingDic.Clear ();
				}
				UniConfig.BOTID = botIdFromServer;

                // The branches below key off the id from UInfoUtils, not the id just received from
                // the server.
                int currentBotId = UInfoUtils.GetBotId ();
                LogUtils.i (TAG, "---OnUpdateBotId--" + currentBotId);
                //延迟一会将原生隐藏
                StartCoroutine(Wait());

                // Each known bot shows its own image and sets the parent CanvasScaler's reference
                // resolution to match that image; an unknown id leaves the images as they were.
                if (currentBotId == UniConfig.TAIKONG_DAJI)
                {
                    if (m_loadingImg14004 != null && m_loadingImg14004.gameObject != null)
                    {
                        m_loadingImg14004.gameObject.SetActive(true);
                        m_loadingImg14004.transform.parent.GetComponent < CanvasScaler>().referenceResolution = new Vector2(1064, 1062);
                    }
                    if (m_loadingImg14005 != null && m_loadingImg14005.gameObject != null)
                    {
                        m_loadingImg14005.gameObject.SetActive(false);
                    }

                    m_loadingImg14007.gameObject.SetActive(false);
                    m_loadingImg14008.gameObject.SetActive(false);
                }
				else if (currentBotId == UniConfig.NVPU_DAJI)
				{
					if (m_loadingImg14004 != null && m_loadingImg14004.gameObject != null)
					{
						m_loadingImg14004.gameObject.SetActive(false);
					}
					if (m_loadingImg14005 != null && m_loadingImg14005.gameObject != null)
					{
						m_loadingImg14005.gameObject.SetActive(true);
						m_loadingImg14005.transform.parent.GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (1064, 1062);
					}

					m_loadingImg14007.gameObject.SetActive(false);
					m_loadingImg14008.gameObject.SetActive(false);
				}
                else if (currentBotId == UniConfig.BOTID_UKYO)
                {
                    if (m_loadingImg14004 != null && m_loadingImg14004.gameObject != null)
                    {
                        m_loadingImg14004.gameObject.SetActive(false);
                    }
                    if (m_loadingImg14005 != null && m_loadingImg14005.gameObject != null)
                    {
                        m_loadingImg14005.gameObject.SetActive(false);
                    }

                    m_loadingImg14008.gameObject.SetActive(false);
                    m_loadingImg14007.gameObject.SetActive(true);
                    m_loadingImg14007.transform.parent.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1000, 1500);
                }
                else if (currentBotId == UniConfig.BOTID_NAKORURU)
                {
                    if (m_loadingImg14004 != null && m_loadingImg14004.gameObject != null)
                    {
                        m_loadingImg14004.gameObject.SetActive(false);
                    }
                    if (m_loadingImg14005 != null && m_loadingImg14005.gameObject != null)
                    {
                        m_loadingImg14005.gameObject.SetActive(false);
                    }
                    m_loadingImg14007.gameObject.SetActive(false);
                    m_loadingImg14008.gameObject.SetActive(true);
                    m_loadingImg14008.transform.parent.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1000, 1500);
                }

                // A zero or negative id falls back to 14004 for the login request.
                if (currentBotId <= 0)
                {
                    currentBotId = 14004;
                }
                LoadingUIManager.GetInstance().SendLoginRequest(currentBotId, UInfoUtils.GetUid());
            });

		}

        /// <summary>
        /// Waits 0.3 s before telling the native side the view is ready.
        /// </summary>
        private IEnumerator Wait()
        {
            yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.3f);
            MarkNativeReady();
        }

        /// <summary>
        /// Static, so it lasts as long as the process: markReady goes to the native bridge at most
        /// once, even if the panel is recreated; nothing here resets it.
        /// </summary>
        private static bool hasSndReady = false;
        private void MarkNativeReady()
        {
            if (!hasSndReady)
            {
                UASceneManager.self.mPelnetroBridge.Call("markReady", new object[] {});
                hasSndReady = true;
                LogUtils.i(TAG, "---markReady----");
            }

        }

        /// <summary>
        /// Requests resource info for the current bot; the answer is expected through the
        /// "on_get_res" event handled by OnGetRes.
        /// </summary>
        private void OnUpdateAccountInfo ()
		{
			int botId = UInfoUtils.GetBotId ();
			LogUtils.i (TAG, "download botId---->" + botId);
			LoadingUIManager.GetInstance ().SendRequest (botId);
		}

		/// <summary>
		/// 可能会来多次
		/// </summary>
		private void OnGetRes (List<BotResInfos> botResInfos, long totalFileSize)
		{
			// May run several times, so the download size is recomputed from zero on each call.
			Loom.QueueOnMainThread (() => {

				LogUtils.i (TAG, "OnGetRes invoke...");
				m_needToDownloadSize = 0f;
                HideBackBtn ();
				// Stays true until some resource is found both on disk and in the local resource
				// cache.
				bool isTheFirstDownload = true;
				for (int i = 0; i < botResInfos.Count; i++) {
					BotResInfos bri = botResInfos [i];
					// Cached resource info for this bot and config version, or null if none is
					// cached; used to compare MD5s below.
					BotResInfos br = BotResourceInfoCacheUtil.GetInstance ().GetResInfos (bri.botId, bri.botConf.botAvaCfgVersion);

					foreach (KeyValuePair<int,ResInfo> keyvalue in bri.infos) {
						ResInfo srvResInfo = keyvalue.Value;

						// A missing file adds 1 plus its remaining bytes, e.g. a 5,000,000-byte
						// zip with 2,000,000 bytes already on disk adds 3,000,001.
						if (!FileUtils.CheckFileIsExist (srvResInfo)) {
							m_needToDownloadSize++;
							m_needToDownloadSize += (srvResInfo.zipFileSize - FileUtils.GetExistFileSize (srvResInfo));
						} else {
							//文件存在，则判断本地缓存的md5值与服务器返回的是否相等，相等则即为存在，否则下载
							ResInfo localCachedResInfo;

							// A file that exists counts as present only when the cache has the
							// same resource type with an equal zip MD5; otherwise its full zip
							// size is added.
							if (br != null && br.infos.TryGetValue (srvResInfo.resType, out localCachedResInfo)) {
								isTheFirstDownload = false;
								if (string.Equals (localCachedResInfo.zipFileMD5, srvResInfo.zipFileMD5)) {
									continue;
								} else {
									m_needToDownloadSize += srvResInfo.zipFileSize;
								}
							} else {
								m_needToDownloadSize += srvResInfo.zipFileSize;
							}

						}
					}
				}

                LogUtils.i (TAG, "before----->" + m_needToDownloadSize + ", totalFileSize size-->" + totalFileSize);
				// Converts to megabytes with one decimal, e.g. 3,000,001 bytes gives about 2.823,
				// which rounds to 2.8.
				m_needToDownloadSize = Mathf.Round (m_needToDownloadSize * m_1Divide1024 * m_1Divide1024 * 10) * 0.1f;

				m_total = Mathf.Round (totalFileSize * m_1Divide1024 * m_1Divide1024 * 10) * 0.1f;

                LogUtils.i (TAG, "will download size----->" + m_needToDownloadSize + ", total size-->" + m_total);

				// The list must be non-empty; only its first bot is tracked, downloaded and later
				// loaded.
				mCurrentBotResInfos = botResInfos [0];

				string colorStringStart = UniConfig.GetColorStrStart ("#C59F00");
				string colorStringEnd = UniConfig.GetColorStrEnd ();

				BotResInfos br2 = BotResourceInfoCacheUtil.GetInstance ().GetResInfos (mCurrentBotResInfos.botId, mCurrentBotResInfos.avcVersion);
                if (br2 != null)
                {
                    LogUtils.i(TAG, "m_needToDownloadSize-->" + m_needToDownloadSize + "MB, br.IsFullRes()-->" + br2.IsFullRes() + ",br.isBroken---" + br2.isBroken + "==br.isLocalCached==" + br2.isLocalCached);
				} else {
                    LogUtils.i(TAG, "br is null-----" + m_needToDownloadSize + "MB");
				}

				m_hasServerCallback = true;

				// Download is skipped only when nothing is missing and the cached record is full,
				// locally cached and not broken; then the scene loads at once.
				if (m_needToDownloadSize <= 0 && br2 != null && br2.IsFullRes () && br2.isLocalCached && !br2.isBroken) {
					BeconReport ("resource_load");
					OnAllComplete ();
				} else {
					ShowBackBtn ();
					BeconReport ("resource_download");
                    string path = UniConfig.GetDbFullPath();
                    // On a first download, if the database file already exists, the active bot is
                    // reset to -1 in the avatar cache.
                    if (isTheFirstDownload && File.Exists(path))
                    {
                        AvatarInfoCacheUtils.GetInstance().SaveActiveBot(-1);
                    }
                    // Any state other than local-area reachability, such as carrier data, asks the
                    // user first; on a local-area network the download starts without a prompt.
                    if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
                        LogUtils.i(TAG, "current wifi status is " + Application.internetReachability);
                        // A first download prompts with the needed size; confirming starts the
                        // download with true as the second argument, and cancelling exits the
                        // panel.
                        if (isTheFirstDownload) {
							UIManager.GetInstance ().ShowTitleAlert ("资源更新", "检测到有" + colorStringStart + m_needToDownloadSize + "MB" + colorStringEnd + "资源需要更新，是否立即更新？（建议在WiFi条件下更新）", (GameObject view) => {
								Singleton<BotResDownloadManager>.Instance.StartDownload (mCurrentBotResInfos, true);
							}, (GameObject view) => { ExitPanel (); },
                                                               null, "立即更新", "取消");
                        } else {
                            m_ProgressBar.gameObject.SetActive(true);
                            // The bar shows what is already present, e.g. total 50.0 and need 12.5
                            // give 37.5 / 50 = 0.75, text "37.5M/50.0M", and a prompt for 12.5MB.
                            m_ProgressBar.value = (m_total - m_needToDownloadSize) * 1f / m_total;
                            m_ProgressBarPercentageTxt.gameObject.SetActive(true);
                            float mtotal = m_total;
                            float mtotalgap = (m_total - m_needToDownloadSize);
                            LogUtils.i(TAG, mtotal + "====" + mtotalgap + "----" + (mtotal-mtotalgap));
                            m_ProgressBarPercentageTxt.text = mtotalgap.ToString("0.0") + "M/" + mtotal.ToString("0.0") + "M";
                            m_ProgressBarTxt.text = "已暂停";

                            UIManager.GetInstance().ShowTitleAlert(
                                "继续更新", "检测到有" + colorStringStart + (mtotal - mtotalgap).ToString("0.0") + "MB" + colorStringEnd + "还没有更新完，是否继续？"
                               , (GameObject view) => {
							Singleton<BotResDownloadManager>.Instance.StartDownload (mCurrentBotResInfos, true);
						}, (GameObject view) => { ExitPanel (); },
                                                               null, "继续更新", "取消");
						}
					} else {
						LogUtils.i (TAG, "=====StartDownload=======" + mCurrentBotResInfos.botId);
						// On a local-area network the download starts at once with false as the
						// second argument.
						Singleton<BotResDownloadManager>.Instance.StartDownload (mCurrentBotResInfos, false);
					}
				}
			});
		}


        /// <summary>
        /// Closes the outer native frame, dismisses any alert and drops per-URL progress.
        /// </summary>
        private void ExitPanel()
        {
            BridgeUtils.CloseOutterMainFrame();
            UIManager.GetInstance().ClearAlert();
            m_downloadingDic.Clear();
        }

        /// <summary>
        /// Expects progress from 0 to 100, e.g. 42 sets the bar to 0.42 and the text to "42%", and
        /// hides the retry button.
        /// </summary>
        private void OnSceneLoading(float progress)
        {
            m_tryAgainBtn.SetActive(false);
            bool isTheFirstDownload = false;
            if (isTheFirstDownload)
            {
                m_ProgressBarPercentageTxt.gameObject.SetActive(false);
                m_ProgressBar.gameObject.SetActive(false);
            }
            else
            {
                m_ProgressBar.gameObject.SetActive(true);
                m_ProgressBar.value = progress * 0.01f;
                m_ProgressBarPercentageTxt.gameObject.SetActive(true);
                m_ProgressBarPercentageTxt.text = progress + "%";
            }
            m_ProgressBarTxt.gameObject.SetActive(true);
            m_ProgressBarTxt.text = "正在加载资源，此过程不耗费流量";
        }

        /// <summary>
        /// 隐藏返回按钮
        /// </summary>
        private void HideBack()
        {
            // Unlike HideBackBtn, this also broadcasts on_back_disable true; ShowBackBtn
            // broadcasts false.
            LogUtils.i(TAG, "hide back btn....");
            HideBackBtn();
            EventDispatcher.Instance.Dispatch<bool>("on_back_disable", true);

        }

        private void HideBackBtn()
        {
            // Unity's object bool test is false for unassigned or destroyed objects, so a missing
            // button is skipped.
            if (m_backBtn)
            {
                m_backBtn.SetActive(false);
            }

            if (m_backBtnRealClick)
            {
                m_backBtnRealClick.SetActive(false);
            }
        }

        private void ShowBackBtn()
        {

            if (m_backBtn != null)
            {
                m_backBtn.SetActive(true);
            }

            if (m_backBtnRealClick != null)
            { 
                m_backBtnRealClick.SetActive(true);
            }
            EventDispatcher.Instance.Dispatch<bool>("on_back_disable", false);
        }

        /// <summary>
        /// Reached from the cached, wallpaper, offline and all-downloads-complete paths: it hides
        /// the back button, resets the progress display to the loading message, and asks the scene
        /// manager to load mCurrentBotResInfos.
        /// </summary>
        private void OnAllComplete ()
		{
			LogUtils.i (TAG, "=======OnAllComplete======");

			HideBack ();

            if (m_ProgressBarPercentageTxt && m_ProgressBarPercentageTxt.gameObject) {
                m_ProgressBarPercentageTxt.gameObject.SetActive (false);
            }

            if (m_ProgressBarTxt) {
                m_ProgressBarTxt.text = "正在加载资源，此过程不耗费流量";
            }

            if (m_ProgressBar) {
                m_ProgressBar.value = 0f;
            }

            if (UASceneManager.self)
            {
                UASceneManager.self.LoadSceneDirectly2(mCurrentBotResInfos);
            }
		}

		private void OnSceneLoaded (Scene scene, LoadSceneMode loadSceneMode)
		{
			LogUtils.i (TAG, scene.name + "------" + loadSceneMode);
		}

		/// <summary>
		/// 当 resInfo 下载进度更新时调用
		/// </summary>
		/// <param name="resInfo">Res info.</param>
		/// <param name="downloadedSize">Downloaded size.</param>
		/// <param name="totalSize">Total size.</param>
		private void OnResInfoSizeProgress (ResInfo resInfo, int downloadedSize, int totalSize)
		{
			// Stores the latest byte count for this URL and sums every entry, e.g. 3,000,000 +
			// 1,500,000 = 4,500,000 bytes, about 4.234 after conversion, rounded to 4.2 MB; the
			// bar value is then 4.2 / m_total.
			m_downloadingDic [resInfo.resUrl] = downloadedSize;
			long hasDownloadLength = 0L;

			foreach (KeyValuePair<string,int> keyValuePair in m_downloadingDic) {
				hasDownloadLength += keyValuePair.Value;
			}
			float progressValue = Mathf.Round (hasDownloadLength * m_1Divide1024 * m_1Divide1024 * 10) * 0.1f;

			m_tryAgainBtn.SetActive (false);

			m_ProgressBarTxt.gameObject.SetActive (true);

			m_ProgressBarTxt.text = "更新中...";

			bool isTheFirstDownload = false;

			if (isTheFirstDownload) {
				m_ProgressBarPercentageTxt.gameObject.SetActive (false);
				m_ProgressBar.gameObject.SetActive (false);
			} else {
				m_ProgressBar.gameObject.SetActive (true);
				m_ProgressBar.value = progressValue / m_total;

				m_ProgressBarPercentageTxt.gameObject.SetActive (true);
                float mt = m_total;
				// m_total is printed without a format, so a total of 50 shows as "4.2M/50M".
				m_ProgressBarPercentageTxt.text = progressValue.ToString("0.0") + "M/" + mt + "M";

			}
		}

		/// <summary>
		/// Counts the finished resource at full size in progress, unzips it synchronously into the
		/// bot's resource folder, runs the handler for its type and saves the resource info to the
		/// cache; unzip failure, handler failure or an exception flags the current bot broken.
		/// </summary>
		private void OnResInfoComplete (ResInfo resInfo, string path)
		{
			m_progressValue = 0f;
			m_downloadingDic [resInfo.resUrl] = (int)resInfo.zipFileSize;

			try {
				// The state is 0 until unzip succeeds and only then becomes 1, so the cached
				// record shows whether the folder is usable.
				resInfo.resLocalState = 0;
				resInfo.zipFilePath = path;

                LogUtils.i (TAG, "LoadingTask resInfo.zipFilePath2: " + resInfo.zipFilePath);
				string resPath = ResourceUtils.GetResPathStr (resInfo.botId, resInfo.avcVersion);

                bool isSuccess = ZipUtils.DecompressSync (resInfo.zipFilePath, resPath);

				if (isSuccess) {
					resInfo.filePath = resPath;
					resInfo.resLocalState = 1;
	                LogUtils.i (TAG, "--resInfo.filePath--" + resInfo.filePath);
					jce.UniAvataResourceType type = (jce.UniAvataResourceType)resInfo.resType;

					// Resource types without a handler are only unzipped and saved.
					if (compleDelegatePer.ContainsKey (type)) {
						int ret = compleDelegatePer [type] (resInfo.botId, resInfo);
						if (ret != 0) {
							mCurrentBotResInfos.isBroken = true;
							LogUtils.e (TAG, "解压失败res != 0");
						}
					}
				} else {
					mCurrentBotResInfos.isBroken = true;
					LogUtils.i (TAG, resInfo.resType + "类型资源解压失败");
				}
                // Also reached when unzip fails, so the failed record is saved with state 0; when
                // an exception is thrown, nothing is saved.
                BotResourceInfoCacheUtil.GetInstance().SaveResInfo(resInfo);
            } catch (System.Exception e) {
                mCurrentBotResInfos.isBroken = true;
                LogUtils.e(TAG, " error msg==>" + e.Message);
			}
		}

		/// <summary>
		/// 删除目录下的文件和子目录
		/// </summary>
		/// <param name="dir">Dir.</param>
		private static void DeleteFolder (string dir)
		{
			// Deletes the contents of dir, not dir itself; each entry's failure is logged and the
			// loop moves on to the next.
			foreach (string file in Directory.GetFileSystemEntries(dir)) {
				if (File.Exists (file)) {
					try {
						FileInfo fi = new FileInfo (file);
						// Read-only files are made normal first, detected by the attribute flags'
						// text containing "ReadOnly".
						if (fi.Attributes.ToString ().IndexOf ("ReadOnly", StringComparison.Ordinal) != -1) {
							fi.Attributes = FileAttributes.Normal;
						}
						File.Delete (file);
					} catch (Exception e) {
						Debug.Log (e.Message);
					}
				} else {
					try {
						DirectoryInfo di = new DirectoryInfo (file);
						// A subdirectory that holds files is emptied recursively before being
						// removed.
						if (di.GetFiles ().Length != 0) {
							DeleteFolder (di.FullName);
						}
						Directory.Delete (file);
					} catch (Exception e) {
						Debug.Log (e.Message);
					}
				}
			}
		}

		private void OnBotResInfosComplete (BotResInfos botRes)
		{
			LogUtils.i (TAG, string.Empty + botRes.botId + " finish!!!"); 
		}

		private void OnDownloadError (long respCode)
		{
			LogUtils.i (TAG, "====OnDownloadError====" + respCode);

			// HTTP 416 (range not satisfiable) deletes everything under the zip folder; then, like
			// any other code, it falls through to the stop handling.
			if (respCode == 416) {
				DeleteFolder (UniConfig.ANDROID_ZIP_PATH);
			}

			OnStopDownload ();
		}

		/// <summary>
		/// Swaps all progress widgets for the retry button.
		/// </summary>
		private void OnStopDownload ()
		{
			LogUtils.w (TAG, "OnStopDownload invoke");
			m_tryAgainBtn.SetActive (true);

			m_ProgressBar.gameObject.SetActive (false);
			m_ProgressBarTxt.gameObject.SetActive (false);
			m_ProgressBarPercentageTxt.gameObject.SetActive (false);

		}

		/// <summary>
		/// Reports the retry, then, if the network is reachable, clears the send flag and hides the
		/// retry and no-network markers. If OnGetRes has already run, it restarts the current bot's
		/// download; otherwise it sends the request again. With no network it only shows a toast.
		/// </summary>
		public void OnClickTryAgain ()
		{
			LogUtils.i (TAG, "----OnClickTryAgain----");

			BeconReport ("re_download");

			if (NetworkUtils.IsNetworkReachable ()) {
				m_hasSend = false;

				m_tryAgainBtn.SetActive (false);
				m_noNetworkSign.SetActive (false);

				if (m_hasServerCallback) {
					if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
						Singleton<BotResDownloadManager>.Instance.StartDownload (mCurrentBotResInfos, false);
					} else {
						Singleton<BotResDownloadManager>.Instance.StartDownload (mCurrentBotResInfos, false);
					}
				} else {
					SendRequest ();
				}
			} else {
				PelneTroBridge.GetInstance ().showToastLong (UniConfig.NETWORK_ERROR);
			}
		}

		/// <summary>
		/// Closes the outer native frame; nothing on this panel is cleaned up first.
		/// </summary>
		public void OnClickBackBtn ()
		{
			BridgeUtils.CloseOutterMainFrame ();
		}
        #endregion

        /// <summary>
        /// A key event clears all downloads and returns false.
        /// </summary>
        bool IKeventProcessor.OnKeyEvent()
        {
            Singleton<BotResDownloadManager>.Instance.ClearAll();
            return false;
        }

        private void OnGUIxxx()
        { 
            if (GUI.Button(new Rect(900, 1000, 200, 100), "SendRequest"))
            { 
                LogUtils.i(TAG, "ddddddddddddddd");
                LogUtils.PrintAllGameObject();
            }
        }
        /// <summary>
        /// Checked every frame; once running in the wallpaper process, the native side gets the
        /// wallpaper-preview-ready call a single time per instance.
        /// </summary>
        private void LateUpdate()
        {
            bool isWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
            if (isWallPaperProcess && !m_isWallpaperReady)
            {
                //通知一下原生那边ready了.
                UASceneManager.self.mPelnetroBridge.Call("markWallPaperPreviewReady", new object[] {});
                m_isWallpaperReady = true;
                LogUtils.i(TAG, "---markWallPaperPreviewReady----");
            }
        }

        /// <summary>
        /// Sends a beacon event tagged with this loading page and the app page; the event id is the
        /// only part that changes.
        /// </summary>
        private void BeconReport(string eventId)
        {
            PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER_LOADING, UniConfig.PAGE_APP, string.Empty, eventId, null);
        }

        private void OnOffline()
        {
            // On the main thread, takes the newest cached avcVersion for the current bot and loads
            // from it, or from bundled configs when it is 0.
            Loom.QueueOnMainThread(() =>
            {
                LogUtils.i(TAG, "---UniConfig.BOTID---->" + UniConfig.BOTID);
                int lastAvcVersion = BotResourceInfoCacheUtil.GetInstance().GetLatestAvcVersion(UniConfig.BOTID);
                ExecLocalOrDBUnityDebug(lastAvcVersion);
            });
        }

        /// <summary>
        /// avcVersion 0 means nothing was ever downloaded, so bundled configs are parsed first
        /// through PlanC; any other value only logs. Both cases then build a BotResInfos by hand
        /// and load it through OnAllComplete.
        /// </summary>
        private void ExecLocalOrDBUnityDebug(int avcVersion)
        {
            LogUtils.i (TAG, "ExecLocalOrDBUnityDebug invoke! avcVersion = " + avcVersion + ", isCar = " + UniConfig.IsCar);
            if (avcVersion == 0)
            {
                LogUtils.i (TAG, "never download unity resource success, -------- exec PlanC() --------");
                PlanC();
            }
            else
            {
                LogUtils.i (TAG, "load unity from DB, -------- exec PlanB() --------");
            }
            BotResInfos botResInfos = new BotResInfos();

            // Car builds use the car bot id; all others use TAIKONG_DAJI.
            if (UniConfig.IsCar)
            {
                botResInfos.botId = UniConfig.CAR_BOTID;
            }
            else
            {
                botResInfos.botId = UniConfig.TAIKONG_DAJI;
            }

            botResInfos.avcVersion = avcVersion;

            // Fixed weights for keys 1 to 11 are placed in the hand-built bot config's
            // condWeights.
            var condDict = new Dictionary<int, float>();
            condDict.Add(1, 0.2f);
            condDict.Add(2, 0.1f);
            condDict.Add(3, 0.15f);
            condDict.Add(4, 0.15f);
            condDict.Add(5, 0.15f);
            condDict.Add(6, 0.15f);
            condDict.Add(7, 0.15f);
            condDict.Add(8, 0.15f);
            condDict.Add(9, 0.15f);
            condDict.Add(10, 0.15f);
            condDict.Add(11, 0.15f);
            var botConf = new jce.BotAvaConf();
            botConf.condWeights = condDict;
            // The "speechActionData" text asset must exist in a Resources folder; its text is
            // split on '|', so "a|b|c" gives three entries.
            var uiComsupctionText = Resources.Load<TextAsset>("speechActionData");
            var items = uiComsupctionText.text.Split(new char[] { '|' });
            var strictedItems = new List<string>(items);
            botConf.speechActionCfgJsonStr = strictedItems;
            botResInfos.botConf = botConf;
            // The speech action item list starts empty.
            botResInfos.botConf.items = new List<jce.UniAvatarSpeechAction>();

            mCurrentBotResInfos = botResInfos;


            OnAllComplete();
        }

        /// <summary>
        /// Points the asset-bundle path at streaming assets under "/bin", then parses the bot,
        /// scene and prop configs for the chosen bot id in that order.
        /// </summary>
        private void PlanC()
        {
            LogUtils.i(TAG, "start parse local config by PlanC...");

            UniConfig.SetAndroidAbAssetPathByPlanC(Application.streamingAssetsPath + "/bin");

            int botId;
            if (UniConfig.IsCar)
            {
                botId = UniConfig.CAR_BOTID;
            }
            else
            {
                botId = UniConfig.TAIKONG_DAJI;
            }
            ParseBot(botId);
            ParseScene(botId);
            ParseProp(botId);
        }

        /// <summary>
        /// 解析bot的配置文件
        /// </summary>
        /// <param name="botId"></param>
        private void ParseBot(int botId)
        {
            // Same parsing as the bot handler, but bot.cfg comes from streaming assets at "bin/" +
            // botId and avcVersion is 0. Null checks here only log and do not return; a later
            // exception is caught, and the partly filled avatar is still set as current and saved.
            LogUtils.i(TAG, "ParseBot invoke, botId = " + botId);
            AvatarInfo avatarInfo = new AvatarInfo();
            avatarInfo.botId = botId;
            avatarInfo.avcVersion = 0;
            try
            {

                // E.g. bot 14004 reads bot.cfg from "bin/14004".
                string path = "bin/" + botId;
                string cfgJson = AssetManager.Instance.LoadSreamingtAssets(path, "bot.cfg");

                LogUtils.i(TAG, "UAVATA_RESOURCE_TYPE_BOT botId = " + botId + ", cfgJson = " + cfgJson);
                Dictionary<string, object> cfgDict = MiniJSON.Json.Deserialize(cfgJson) as Dictionary<string, object>;
                if (cfgDict == null)
                {
                    LogUtils.e(TAG, cfgJson + " convert to dict is null");
                }
                LogUtils.i(TAG, "UAVATA_RESOURCE_TYPE_BOT botId = " + botId + " " + cfgDict);
                Dictionary<string, object> avatarInfoJson = cfgDict[Convert.ToString(botId)] as Dictionary<string, object>;
                if (avatarInfoJson == null)
                {
                    LogUtils.e(TAG, cfgJson + " dict get " + botId + " to avatarInfoJson is null");
                }

                Dictionary<string, object> rigInfoJson = avatarInfoJson["rig"] as Dictionary<string, object>;

                LogUtils.i(TAG, "===rigInfoJson==>" + rigInfoJson);
                if (rigInfoJson == null)
                {
                    LogUtils.e(TAG + cfgJson + " avatarInfoJson get rig to rigInfoJson is null " + avatarInfoJson["rig"] + avatarInfoJson["rig"].GetType());
                }

                RigInfo rigInfo = new RigInfo();
                rigInfo.rigNameAlias = string.Empty;
                rigInfo.rigName = string.Empty;
                rigInfo.rigNameFile = string.Empty;

                avatarInfo.avatarRigInfo = rigInfo;

                Dictionary<string, object> suitInfoJson = avatarInfoJson["suit"] as Dictionary<string, object>;
                LogUtils.i(TAG, "==>suitJson==>" + suitInfoJson);
                if (suitInfoJson == null)
                {
                    LogUtils.e(TAG, cfgJson + " avatarInfoJson get suit to suitJson is null");
                }
                foreach (KeyValuePair<string, object> suitPair in suitInfoJson)
                {

                    Dictionary<string, object> suitJson = suitPair.Value as Dictionary<string, object>;
                    if (suitJson == null)
                    {
                        LogUtils.e(TAG, cfgJson + " " + suitPair.Value + " to suitInfoJson is null");
                    }

                    SuitInfo suitInfo = new SuitInfo();
                    suitInfo.suitNameAlias = Convert.ToString(suitJson["suitNameAlias"]);
                    suitInfo.suitName = Convert.ToString(suitJson["suitName"]);
                    suitInfo.suitNameFile = Convert.ToString(suitJson["suitNameFile"]);
                    suitInfo.isDefault = Convert.ToInt32(suitJson["isDefault"]);

                    LogUtils.i(TAG, " suitInfo++++" + suitInfo.ToString());

                    if (suitInfo.isDefault == 1)
                    {
                        avatarInfo.defaultSuitInfo = new AvatarSuitInfo();
                        avatarInfo.defaultSuitInfo.suitName = suitInfo.suitName;
                        avatarInfo.defaultSuitInfo.suitNameAlias = suitInfo.suitNameAlias;
                        avatarInfo.defaultSuitInfo.suitNameFile = suitInfo.suitNameFile;
                    }

                    avatarInfo.avatarSuitInfos.Add(suitPair.Key, suitInfo);
                }

                Dictionary<string, object> actionInfoJson = avatarInfoJson["action"] as Dictionary<string, object>;
                if (actionInfoJson == null)
                {
                    LogUtils.e(TAG, cfgJson + ", get action to actionJson is null");
                }
                LogUtils.i(TAG, "actionJson = " + actionInfoJson + ", size = " + actionInfoJson.Count);
                foreach (KeyValuePair<string, object> actionPair in actionInfoJson)
                {
                    Dictionary<string, object> actionJson = actionPair.Value as Dictionary<string, object>;

                    if (actionJson == null)
                    {
                        LogUtils.e(TAG, cfgJson + " " + actionPair.Value + " to actionInfoJson is null");
                    }

                    ActionInfo actionInfo = new ActionInfo();

                    actionInfo.actionNameAlias = Convert.ToString(actionJson["actionNameAlias"]);
                    actionInfo.actionName = Convert.ToString(actionJson["actionName"]);
                    actionInfo.actionNameFile = Convert.ToString(actionJson["actionNameFile"]);
                    actionInfo.cameraName = Convert.ToString(actionJson["cameraName"]);
                    actionInfo.actionGroupName = actionJson.GetStringValue("actionGroupName");

                    LogUtils.i(TAG, "Key = " + actionPair.Key + ", Value actionInfo = " + actionInfo);

                    avatarInfo.avatarActionInfos.Add(actionPair.Key, actionInfo);

                }

                Dictionary<string, object> effectJsonList = avatarInfoJson["effect"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> effectPair in effectJsonList)
                {
                    Dictionary<string, object> effectJson = effectPair.Value as Dictionary<string, object>;
                    EffectInfo effectInfo = new EffectInfo();
                    effectInfo.effectName = effectJson.GetStringValue("effectName");
                    effectInfo.effectNameFile = effectJson.GetStringValue("effectNameFile");
                    effectInfo.effectNameAlias = effectJson.GetStringValue("effectNameAlias");
                    avatarInfo.effectInfos.Add(effectInfo);
                }

            }
            catch (Exception e)
            {
                LogUtils.e(TAG, " ERROR MSG: " + e.Message);
            }
            UASceneManager.self.SetCurAvatarInfo(avatarInfo);
            AvatarInfoCacheUtils.GetInstance().SaveAvatarInfo(avatarInfo);
            LogUtils.i(TAG, "ParseBot finish!");
        }

        /// <summary>
        /// Reads scene.cfg from streaming assets; unlike the download handler, every scene gets
        /// avcVersion 1. Errors are only logged, and a default scene found before an error is still
        /// applied.
        /// </summary>
        private void ParseScene(int botId)
        {
            LogUtils.i(TAG, "ParseScene invoke, botId = " + botId);
            SceneInfos scenes = new SceneInfos();
            string defaultSceneName = string.Empty;
            try
            {

                string path = "bin/" + botId;
                string cfgJson = AssetManager.Instance.LoadSreamingtAssets(path, "scene.cfg");

                LogUtils.i(TAG + "UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);

                Dictionary<string, object> sceneDict = MiniJSON.Json.Deserialize(cfgJson) as Dictionary<string, object>;
                LogUtils.i(TAG + "UAVATA_RESOURCE_TYPE_SCENE sceneDict = " + sceneDict + " " + sceneDict.Count + " " + sceneDict.Keys + " " + sceneDict.Values);

                foreach (KeyValuePair<string, object> pair in sceneDict)
                {
                    SceneInfo sceneInfo = new SceneInfo();
                    Dictionary<string, object> sceneInfoJson = pair.Value as Dictionary<string, object>;
                    LogUtils.i(TAG + "sceneInfoJson = " + sceneInfoJson);
                    if (sceneInfoJson == null)
                    {
                        continue;
                    }
                    sceneInfo.avcVersion = 1;
                    sceneInfo.sceneNameAlias = Convert.ToString(sceneInfoJson["sceneNameAlias"]);
                    sceneInfo.sceneName = Convert.ToString(sceneInfoJson["sceneName"]);
                    sceneInfo.sceneNameFile = Convert.ToString(sceneInfoJson["sceneNameFile"]);
                    sceneInfo.isDefault = Convert.ToInt32(sceneInfoJson["isDefault"]);

                    if (sceneInfo.isDefault == 1)
                    {
                        defaultSceneName = sceneInfo.sceneName;
                    }

                    LogUtils.i(TAG + "sceneInfo = " + sceneInfo);

                    scenes.infos.Add(pair.Key, sceneInfo);
                }

                SceneInfoCacheUtils.GetInstance().SaveSceneInfos(scenes);

            }
            catch (Exception e)
            {
                LogUtils.i(TAG + " err msg:" + e.Message);
            }

            LogUtils.i(TAG + "default scene name:" + defaultSceneName);
            if (!string.IsNullOrEmpty(defaultSceneName))
            {
                UASceneManager.self.mCurSceneName = defaultSceneName;
            }

            LogUtils.i(TAG, "ParseScene finish");
        }

        /// <summary>
        /// Reads prop.cfg from streaming assets and stores the parsed items for the bot; errors are
        /// only logged.
        /// </summary>
        private void ParseProp(int botId)
        {
            LogUtils.i(TAG, "ParseProp invoke, botId = " + botId);
            try
            {
                string path = "bin/" + botId;
                string cfgJson = AssetManager.Instance.LoadSreamingtAssets(path, "prop.cfg");
                LogUtils.i(TAG, "UAVATA_RESOURCE_TYPE_PROPS---->" + cfgJson);

                ItemResInfo itemResInfo = ItemInfoCacheUtils.GetInstance().JsonToData(botId, cfgJson);
                ItemInfoCacheUtils.GetInstance().SaveItemResInfo(botId, itemResInfo);
            }
            catch (Exception e)
            {
                LogUtils.e(TAG, "UAVATA_RESOURCE_TYPE_PROPS error msg: " + e.Message);
            }

            LogUtils.i(TAG, "ParseProp finish");
        }
}
