/*
 * Drives a bot's loading screen from start to finish. It collects the download URLs of the UI,
 * scene and bot packages, downloads them under a ping-based network check, unpacks each zip,
 * parses its JSON config into cached scene and avatar info, and loads the chosen scene from an
 * asset bundle. UIGearImpl is the main path: CheckNetworkAndDownload repeats
 * PingNetworkAndDownload, which calls RealDownload, whose handlers call OnComplete until every
 * task is done. Failures set isBroken on the shared BotResInfos, which sends control to
 * RetryLoadRes. The download lists, progress strings and completion flags are instance state
 * shared by these steps, so Start must have run before a load begins.
 */
using UnityEngine;
using System.Collections;

using MiniJSON;

using System;
using System.IO;

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using jce;
using Manager.EventManager;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;


// 需要用到协程的位置： 1. 检测下载链接（检测网络文件是否存在不存在可以直接停止下载）
//                     2. 网络环境监测， 换网后暂停下载操作
// 使用协程时要注意StopCoroutine方法要用StartCoroutine方法开启的，故使用时，需要
// 保持两个地方的一致(自己一开始在StopCoroutine中直接使用iEnumerator这样的话我调用其中的OnRequestcomplete等方法直接会无效进行)。

public class ResLoadingUI : MonoBehaviour
{
    /// <summary>
    /// Counts retry screens across all instances, since it is static. RetryLoadRes raises it on
    /// each retry screen it shows and resets it to 0 when it gives up and loads the Default scene.
    /// </summary>
    public static int mRetryTimes;
    private const string TAG = "kpw debug Unity Res::ResLoadingUI ";

    // LoadingUI界面元素
    public GameObject canvasBG;
    /// <summary>
    /// Foreground canvas holding ConfrimBtn, LoadingSlider and RetryObj. ShowLoadingUI replaces a
    /// null value or an unplaced prefab, and later steps check its active state to decide whether
    /// to drive the slider or show the outer frame.
    /// </summary>
    public GameObject canvasFG;

    // Scene容器
    public DictionaryExtension<string, GameObjectModel> scenes;
    // 当前Bot所需数据
    private PelnetroDataCenter pelnetroDataCenter;
    /// <summary>
    /// Set in Awake to the latest instance, and nothing here clears it.
    /// </summary>
    public static ResLoadingUI mInstance = null;

    /// <summary>
    /// The progress handler in RealDownload uses these shares to split the slider's 0 to 1 range:
    /// UI fills 0 to 0.1, SCENE fills 0.1 to 0.5 and BOT fills 0.5 to 0.9. The last 0.1 is the
    /// scene-loading share, and the four shares add up to 1.0.
    /// </summary>
    private const float totalprogress_ui = 0.1f;                                // UI 进度表比例常量
    private const float totalprogress_scene = 0.4f;                             // SCENE 进度表比例常量
    private const float totalprogress_bot = 0.4f;                               // BOT 进度表比例常量
    private const float totalprogress_loadscene = 0.1f;                         // 加载场景进度表比例常量

    /// <summary>
    /// Shared by UIGearImpl, LoadSceneDirectly, ShowAvatar and InitScene. It holds the chosen scene
    /// name and the object-to-type map, in which TAG_MODELINSTANCE maps to "Avatar".
    /// </summary>
    readonly SceneDataModel mSceneDataModel = new SceneDataModel();

    /// <summary>
    /// When true, ConfirmLoading waits for the confirm button. RetryLoadRes sets it false so the
    /// next ConfirmLoading starts loading at once, and that call sets it back to true.
    /// </summary>
    public bool needShowGui = true;                                             // 一开始需要显示UI

    /// <summary>
    /// Maps each downloadable resource type to its slider share. Its keys also decide which entries
    /// of BotResInfos.infos get downloaded, because each type is cast to the int key used by that
    /// map.
    /// </summary>
    readonly Dictionary<UniAvataResourceType, float> progressPer = new Dictionary<UniAvataResourceType, float>()
    {
        { UniAvataResourceType.UAVATA_RESOURCE_TYPE_UI          , totalprogress_ui },
        { UniAvataResourceType.UAVATA_RESOURCE_TYPE_SCENE       , totalprogress_scene },
        { UniAvataResourceType.UAVATA_RESOURCE_TYPE_BOT         , totalprogress_bot },
    };

    /// <summary>
    /// Per-type handlers that OnComplete calls after unzipping, passing the bot id and the unpacked
    /// ResInfo. A return of 0 means success, and any other value marks the whole BotResInfos as
    /// broken.
    /// </summary>
    private readonly Dictionary<UniAvataResourceType, Func<int, ResInfo, int>> compleDelegatePer = new Dictionary<UniAvataResourceType, Func<int, ResInfo, int>>() {
        { UniAvataResourceType.UAVATA_RESOURCE_TYPE_UI          , (botId, resInfo) => {
                // UI handler: reads the loadingUi block of the config and raises a UaUiEvent with
                // eventId 0. OnResLoaingEvent turns that event into the loading background images.
                string cfgPath = ResourceUtils.GetCfgPathStr(botId, resInfo);
                string resPath = ResourceUtils.GetResPathStr(botId, resInfo.avcVersion);
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "UAVATA_RESOURCE_TYPE_UI cfgPath = " + cfgPath);
                try
                {
                    string cfgJson = File.ReadAllText(cfgPath);
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);
                    // MiniJSON yields nested objects as Dictionary<string, object>, hence the
                    // as-casts. A root that is not an object gives null, and the block is skipped.
                    Dictionary<string, object> dict = Json.Deserialize(cfgJson) as Dictionary<string, object>;
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "UAVATA_RESOURCE_TYPE_SCENE dict = " + dict);
                    if (dict != null && dict.TryGetValue("loadingUi", out var loadingUi))
                    {
                        var loadingUiInfo = loadingUi as Dictionary<string, object>;
                        // Example: resPath "R", descImage "bg" and descImageSuffix "png" give
                        // "R/bg.png".
                        var descImagePath = $"{resPath}/{Convert.ToString(loadingUiInfo["descImage"])}.{Convert.ToString(loadingUiInfo["descImageSuffix"])}";
                        var eventParam1 = new UaUiEvent
                        {
                            eventId = 0,
                            descImagePath = descImagePath
                        };

                        var descTextImagePath = $"{resPath}/{Convert.ToString(loadingUiInfo["descTextImage"])}.{Convert.ToString(loadingUiInfo["descTextImageSuffix"])}";
                        eventParam1.descTextImagePath = descTextImagePath;
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI going to raise UiEvent");
                        UniEventManager.Instance.Raise(eventParam1);
                    }
                }
                catch (Exception e)
                {
                    // Errors here are only logged and the handler still returns 0, so a bad
                    // loading-UI config never marks the load as broken.
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " error msg: " + e.Message);
                }
                return 0;
            } },
        { UniAvataResourceType.UAVATA_RESOURCE_TYPE_SCENE        , (botId, resInfo) => {
                // SCENE handler: every object-valued top-level entry becomes a SceneInfo keyed by
                // its JSON key. Entries whose value is not an object are skipped.
                SceneInfos sceneInfos = new SceneInfos();
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "UAVATA_RESOURCE_TYPE_SCENE cfgPath = " + ResourceUtils.GetCfgPathStr(botId, resInfo));
                var defaultSceneName = string.Empty;
                try
                {
                    string cfgJson = File.ReadAllText(ResourceUtils.GetCfgPathStr(botId, resInfo));
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);
                    Dictionary<string, object> sceneDict = Json.Deserialize(cfgJson) as Dictionary<string, object>;
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "UAVATA_RESOURCE_TYPE_SCENE sceneDict = " + sceneDict + " " + sceneDict.Count + " " + sceneDict.Keys + " " + sceneDict.Values);
                    foreach (KeyValuePair<string, object> sceneIt in sceneDict)
                    {
                        var sceneInfo = new SceneInfo();
                        Dictionary<string, object> sceneInfoJson = sceneIt.Value as Dictionary<string, object>;
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " sceneInfoJson = " + sceneInfoJson);
                        if (sceneInfoJson == null) continue;
                        sceneInfo.avcVersion = resInfo.avcVersion;
                        sceneInfo.sceneNameAlias = Convert.ToString(sceneInfoJson["sceneNameAlias"]);
                        sceneInfo.sceneName = Convert.ToString(sceneInfoJson["sceneName"]);
                        sceneInfo.sceneNameFile = Convert.ToString(sceneInfoJson["sceneNameFile"]);
                        // A missing field throws KeyNotFoundException, which lands in the catch
                        // and returns -1. When several scenes have isDefault 1, the last one
                        // enumerated wins.
                        sceneInfo.isDefault = Convert.ToInt32(sceneInfoJson["isDefault"]);
                        if (sceneInfo.isDefault == 1)
                        {
                            defaultSceneName = sceneInfo.sceneName;
                        }
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " sceneInfo = " + sceneInfo);
                        sceneInfos.infos.Add(sceneIt.Key, sceneInfo);
                    }

                    // Cached so later loads can find the default scene through GetDefaultSceneInfo
                    // by avcVersion.
                    SceneInfoCacheUtils.GetInstance().SaveSceneInfos(sceneInfos);

                }
                catch (Exception e)
                {
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + " err msg:" + e.Message);
                    return OnErr();
                }
                // mCurSceneName is replaced only when a default scene was found. UIGearImpl and
                // LoadSceneDirectly read it first when choosing the scene to load.
                if (!string.IsNullOrEmpty(defaultSceneName))
                {
                    UASceneManager.self.mCurSceneName = defaultSceneName;
                }
                return 0;

                // Shared failure exit that logs and returns -1.
                int OnErr()
                {
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " UAVATA_RESOURCE_TYPE_SCENE OnErr");
                    return -1;
                }
            } },
        { UniAvataResourceType.UAVATA_RESOURCE_TYPE_BOT          , (botId, resInfo) => {

                // BOT handler: the config must hold an entry keyed by the bot id as a string, with
                // rig, suit and action objects. Any piece that is missing or not an object returns
                // -1 through OnErr.
                AvatarInfo avatarInfo = new AvatarInfo();
                avatarInfo.botId = botId;
                avatarInfo.avcVersion = resInfo.avcVersion;
                LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " UAVATA_RESOURCE_TYPE_BOT cfgPath = " + ResourceUtils.GetCfgPathStr(botId, resInfo));
                try
                {
                    string avatarJson = File.ReadAllText(ResourceUtils.GetCfgPathStr(botId, resInfo));
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " UAVATA_RESOURCE_TYPE_BOT cfgJson = " + avatarJson);
                    Dictionary<string, object> avatarDict = Json.Deserialize(avatarJson) as Dictionary<string, object>;
                    if (avatarDict == null)
                    {
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + avatarJson + " convert to dict is null");
                        return OnErr();
                    }

                    LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " UAVATA_RESOURCE_TYPE_BOT botId = " + botId + " " + avatarDict);

                    // Only logs each entry's fields and leaves avatarInfo unchanged.
                    foreach (var item in avatarDict)
                    {
                        Dictionary<string, object> ax = item.Value as Dictionary<string, object>;
                        if (ax == null)
                        {
                            LogUtils.d("kpw debug Unity Res::ResLoadingUI" + "  ax is null");
                        }
                        else
                        {
                            foreach (var item1 in ax)
                            {
                                LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " ++==++==++" + item1.Key + "==" + item1.Value);
                            }
                        }
                    }

                    // Example: botId 7 looks up key "7". The indexer throws when the key is
                    // absent, and the catch turns that into -1.
                    Dictionary<string, object> avatarInfoJson = avatarDict[System.Convert.ToString(botId)] as Dictionary<string, object>;
                    if (avatarInfoJson == null)
                    {
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + avatarJson + " dict get " + botId + " to avatarInfoJson is null");
                        return OnErr();
                    }
                    Dictionary<string, object> rig = avatarInfoJson["rig"] as Dictionary<string, object>;
                    if (rig == null)
                    {
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + avatarJson + " avatarInfoJson get rig to rigInfoJson is null " + avatarInfoJson["rig"] + avatarInfoJson["rig"].GetType());
                        return OnErr();
                    }

                    var rigInfo = new RigInfo()
                    {
                        rigNameAlias = Convert.ToString(rig["rigNameAlias"]),
                        rigName = Convert.ToString(rig["rigName"]),
                        rigNameFile = Convert.ToString(rig["rigNameFile"]),
                    };
                    avatarInfo.avatarRigInfo = rigInfo;

                    Dictionary<string, object> suit = avatarInfoJson["suit"] as Dictionary<string, object>;
                    if (suit == null)
                    {
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + avatarJson + " avatarInfoJson get suit to suitJson is null");
                        return OnErr();
                    }
                    foreach (var it in suit)
                    {
                        Dictionary<string, object> suitInfoJson = it.Value as Dictionary<string, object>;
                        if (suitInfoJson == null)
                        {
                            LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + avatarJson + " " + it.Value + " to suitInfoJson is null");
                            return OnErr();
                        }

                        var suitInfo = new SuitInfo()
                        {
                            suitNameAlias = Convert.ToString(suitInfoJson["suitNameAlias"]),
                            suitName = Convert.ToString(suitInfoJson["suitName"]),
                            suitNameFile = Convert.ToString(suitInfoJson["suitNameFile"]),
                            isDefault = Convert.ToInt32(suitInfoJson["isDefault"]),
                        };
                        // When several suits have isDefault 1, the last one enumerated becomes
                        // defaultSuitInfo. With none, defaultSuitInfo keeps the value AvatarInfo
                        // was created with.
                        if (suitInfo.isDefault == 1)
                        {
                            avatarInfo.defaultSuitInfo = new AvatarSuitInfo()
                            {
                                suitName = suitInfo.suitName,
                                suitNameAlias = suitInfo.suitNameAlias,
                                suitNameFile = suitInfo.suitNameFile
                            };
                        }
                        avatarInfo.avatarSuitInfos.Add(it.Key, suitInfo);
                    }

                    Dictionary<string, object> action = avatarInfoJson["action"] as Dictionary<string, object>;
                    if (action == null)
                    {
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + avatarJson + "get action to actionJson is null");
                        return OnErr();
                    }
                    foreach (var it in action)
                    {
                        Dictionary<string, object> actionInfoJson = it.Value as Dictionary<string, object>;
                        if (actionInfoJson == null)
                        {
                            LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " " + avatarJson + " " + it.Value + " to actionInfoJson is null");
                            return OnErr();
                        }

                        // Each action is stored under its JSON key, with its camera name read
                        // alongside the action names.
                        var actionInfo = new ActionInfo()
                        {
                            actionNameAlias = Convert.ToString(actionInfoJson["actionNameAlias"]),
                            actionName = Convert.ToString(actionInfoJson["actionName"]),
                            actionNameFile = Convert.ToString(actionInfoJson["actionNameFile"]),
                            cameraName = Convert.ToString(actionInfoJson["cameraName"])
                        };
                        avatarInfo.avatarActionInfos.Add(it.Key, actionInfo);
                    }
                }
                catch (Exception e)
                {
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI" + "  ERROR MSG: " + e.Message);
                    return OnErr();
                }
                // Reached only when parsing fully succeeded. The avatar becomes current for
                // ShowAvatar and is cached for LoadSceneDirectly, which reads it back by bot id
                // and avcVersion.
                UASceneManager.self.SetCurAvatarInfo(avatarInfo);
                AvatarInfoCacheUtils.GetInstance().SaveAvatarInfo(avatarInfo);
                return 0;

                int OnErr()
                {
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI" + " UAVATA_RESOURCE_TYPE_BOT OnErr");
                    return -1;
                }
            } }
    };

    #region unity method

    /// <summary>
    /// The lists are created here rather than in Awake, so loading must not start before Start. The
    /// UaUiEvent listener receives events raised by the UI handler in compleDelegatePer and is
    /// removed in OnDestroy.
    /// </summary>
    private void Start()
    {
        mCompleteLinksList = new List<string>();
        mDownloadLinksList = new List<string>();
        UniEventManager.Instance.AddListener<UaUiEvent>(OnResLoaingEvent);
    }

    public event EventHandler OnMoveCompleteHandler;

    /// <summary>
    /// Set by OnComplete once every task has finished, which ends the CheckNetworkAndDownload loop.
    /// </summary>
    private bool isCompleted;
    /// <summary>
    /// URLs still to download. RemoveCompletedLink drops finished ones before each restart.
    /// </summary>
    private List<string> mDownloadLinksList;
    /// <summary>
    /// URLs finished in the current CheckNetworkAndDownload run, cleared at the start of that run.
    /// </summary>
    private List<string> mCompleteLinksList;
    /// <summary>
    /// Number of entries in BotResInfos.infos. Downloading ends when the completed list reaches
    /// this count.
    /// </summary>
    private int mTaskCount;
    /// <summary>
    /// Static and false at first, so the first successful ping starts downloading. A ping timeout
    /// sets it false again, so the next successful ping restarts all unfinished links.
    /// </summary>
    private static bool mWifiFlag;
    /// <summary>
    /// Set by OnComplete and cleared before each RealDownload. RealDownload uses it to decide
    /// whether to send more than one request per pass.
    /// </summary>
    private bool isCompleteOne;
    /// <summary>
    /// Progress snapshot taken before a 0.5 s wait. If mCurrentProgress still equals it afterwards,
    /// the download is treated as stalled and restarted.
    /// </summary>
    private string mLastProgress;
    private string mCurrentProgress;
    /// <summary>
    /// Resource set of the current load. Its isBroken flag collects failures from the config
    /// handlers, unzipping and the progress handler.
    /// </summary>
    private BotResInfos mBotResInfos;

    /// <summary>
    /// Pushes the current avatar info into the model instance's skin component. This happens only
    /// if the scene data maps TAG_MODELINSTANCE and InitScene has registered that model, and the
    /// first AvatarSkinComponentModel binding is taken to be a BindableValue of that type.
    /// </summary>
    private void ShowAvatar()
    {
        LogUtils.d("kpw debug Unity Res::ResLoadingUI ShowAvatar only ~");
        var IsContainsModelInstanceKeyInScene = mSceneDataModel.ObjAndTypes.TryGetValue(UniConfig.TAG_MODELINSTANCE, out var sceneName);
        if (IsContainsModelInstanceKeyInScene)
        {
            scenes.TryGetValue(sceneName, out var sceneGoModel);
            var IsContainsModelInstanceKeyGameObject = pelnetroDataCenter.mGameObjectModels.TryGetValue(UniConfig.TAG_MODELINSTANCE, out var avatarModelInstance);
            if (IsContainsModelInstanceKeyGameObject)
            {
                var isContainsAvatarSkinComponentModel = avatarModelInstance.mComponents.TryGetValue("AvatarSkinComponentModel", out List<IBindable> arrComponents);
                if (isContainsAvatarSkinComponentModel)
                {
                    var avatarModelInstanceSkin = arrComponents[0] as BindableValue<AvatarSkinComponentModel>;
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI going to show Avatar");
                    avatarModelInstanceSkin.value.avatarInfo.value = UASceneManager.self.GetCurAvatarInfo();
                }
            }

        }
    }

    /// <summary>
    /// Main load sequence: gather the URLs and download until complete. It then either retries,
    /// reuses the active scene, or builds the scene model and loads its asset bundle
    /// asynchronously. ConfirmLoading and the retry button both start it.
    /// </summary>
    IEnumerator UIGearImpl(BotResInfos infos)
    {
        if (!canvasFG)
        {
            yield break;
        }

        /***
         * 这个过程还可能是来自刷新按钮
         * 同一个界面还有一个
         */
        var canvas = canvasFG.GetComponent<Canvas>();

        var slider = canvas.GetComponentInChildren<Slider>();
        /*
         * 第一步要获取的就是任务和网络链接集合
         */
        foreach (var info in progressPer)
        {
            // Each type is cast to its int value and used as the key into infos, and types with no
            // entry are not downloaded. The Contains check keeps a URL from being queued twice
            // across runs.
            if (mBotResInfos.infos.TryGetValue(Convert.ToInt32(info.Key), out var resInfo))
            {
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " url-->" + resInfo.resUrl);
                if (!mDownloadLinksList.Contains(resInfo.resUrl))
                {
                    mDownloadLinksList.Add(resInfo.resUrl);
                }
            }
        }
        // Waits for the whole download loop, which returns only after OnComplete sets isCompleted.
        yield return StartCoroutine(CheckNetworkAndDownload());
        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " infos.isBroken ＝ " + infos.isBroken);
        // isBroken is set by OnComplete on unzip or config failures and by the progress handler on
        // exceptions.
        if(infos.isBroken)
        {
            RetryLoadRes(infos);
            yield break;
        }
        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "EveryThing is Ok, going to load Scene infos = " + infos);
        // Scene choice, in order: the name set by the SCENE config handler, then the cached
        // default for this avcVersion, then "Default".
        if (!string.IsNullOrEmpty(UASceneManager.self.mCurSceneName))
        {
            mSceneDataModel.sceneName = UASceneManager.self.mCurSceneName;
        }
        else
        {
            var sceneInfo = SceneInfoCacheUtils.GetInstance().GetDefaultSceneInfo(infos.avcVersion);
            if (sceneInfo != null && !string.IsNullOrEmpty(sceneInfo.sceneName))
            {
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "sceneInfo = " + sceneInfo);
                mSceneDataModel.sceneName = sceneInfo.sceneName;
            }
            else
            {
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "sceneInfo is null");
                mSceneDataModel.sceneName = "Default";
            }
        }
        var tmp = SceneManager.GetActiveScene().name;
        // If the target scene is already active, nothing is reloaded: the loading UI is hidden and
        // the avatar is refreshed in place.
        if (tmp.Equals(mSceneDataModel.sceneName))
        {
            ShowLoadingUI(false);
            ShowAvatar();
            if (canvasFG == null || (canvasFG != null && !canvasFG.active))
            {
                BridgeUtils.SetOutterMainfFrameVisble(true);
            }
            yield break;
        }
        // ShowAvatar later reads this tag back to find the scene name.
        mSceneDataModel.ObjAndTypes.Add(UniConfig.TAG_MODELINSTANCE, "Avatar");
        pelnetroDataCenter.mSceneDataModels.Add(0, mSceneDataModel);

        SceneModel sceneModel = new SceneModel();
        var sceneComponentModel = new SceneComponentModel();
        var dic = mSceneDataModel.ObjAndTypes;

        sceneComponentModel.Init(mSceneDataModel.sceneName, dic);
        var bindableComponent = new BindableValue<SceneComponentModel>(sceneComponentModel);

        sceneModel.Add("SceneComponentModel", bindableComponent);
        // The scene model is stored under its scene name, so the indexer right after it, and
        // InitScene, can find it.
        scenes.Add(sceneComponentModel.sceneName.value, sceneModel);
        GameObjectModel gom = scenes[mSceneDataModel.sceneName];

        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " LoadSceneFromAB 开始加载AB包");
        // isSync false selects the async path, which drives the slider and saves the caches before
        // activating the scene.
        StartCoroutine(LoadSceneFromAB(gom, infos, ResourceUtils.GetResPathStr(infos.botId, infos.avcVersion), false));
    }

    /// <summary>
    /// Runs before Start, so mInstance, the data center and the scene container exist before any
    /// load call.
    /// </summary>
    private void Awake()
    {
        mInstance = this;
        pelnetroDataCenter = new PelnetroDataCenter();
        scenes = new DictionaryExtension<string, GameObjectModel>();
    }

    /// <summary>
    /// Entry for a load with UI. It shows the loading canvases and starts UIGearImpl from the
    /// confirm button, or at once when needShowGui is false, as it is after a retry.
    /// </summary>
    private void ConfirmLoading(BotResInfos botResInfos)
    {
        mBotResInfos = botResInfos;

        mTaskCount = botResInfos.infos.Count;

        LogUtils.d(TAG, "ConfirmLoading needShowGui = " + needShowGui);

        ShowLoadingUI(true);

        if (needShowGui)
        {
            GameObject confirm = canvasFG.FindObject("ConfrimBtn");
            var confirmBtn = confirm.GetComponent<Button>();

            if (confirmBtn != null)
            {
                // Clicking hides the button, shows the slider and then starts UIGearImpl. A null
                // botResInfos stops at that point with only a log.
                confirmBtn.onClick.AddListener(() => {
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "confirmBtn is Clicked");
                    confirmBtn.gameObject.SetActive(false);
                    var loadingsliderObj = canvasFG.FindObject("LoadingSlider");
                    if (loadingsliderObj != null)
                    {
                        loadingsliderObj.SetActive(true);
                    }
                    if (botResInfos == null)
                    {
                        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "botResInfos is null, return !");
                        return;
                    }

                    StartCoroutine(UIGearImpl(botResInfos));
                    
                });
            }
        }
        else
        {
            GameObject confirm = canvasFG.FindObject("ConfrimBtn");
            confirm.SetActive(false);

            // Reset so the next ConfirmLoading asks for confirmation again.
            needShowGui = true;

            var loadingsliderObj = canvasFG.FindObject("LoadingSlider");
            if (loadingsliderObj != null)
            {
                loadingsliderObj.SetActive(true);
            }
            if (botResInfos == null)
            {
                return;
            }
            StartCoroutine(UIGearImpl(botResInfos));
        }
    }

    /// <summary>
    /// 设置显示 Background and Foreground
    /// </summary>
    /// <param name="isActive">Is show canvas</param>
    void ShowLoadingUI(bool isActive)
    {
        LogUtils.d("kpw debug Unity Res::ResLoadingUI ShowLoadingUI isActive " + isActive);
        // The outer frame is hidden only when showing. Hiding the canvases leaves the frame alone,
        // and callers show it themselves.
        if (isActive)
        {
            BridgeUtils.SetOutterMainfFrameVisble(false);
        }
        // A null canvas is loaded from local resources. A reference that is not in a loaded scene,
        // such as a prefab asset, is instantiated, and the clone replaces the field so later calls
        // reuse it.
        if (canvasBG == null)
        {
            canvasBG = (GameObject)ResourceUtils.loadResouceLocal("LoadingBG", string.Empty, "GameObject");
        }
        else if (!canvasBG.scene.IsValid())
        {
            canvasBG = GameObject.Instantiate(canvasBG);
        }

        if (canvasFG == null)
        {
            canvasFG = (GameObject)ResourceUtils.loadResouceLocal("LoadingFG", string.Empty, "GameObject");
        }
        else if (!canvasFG.scene.IsValid())
        {
            canvasFG = GameObject.Instantiate(canvasFG);
        }
        if (canvasBG != null)
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI ShowLoadingUI canvasBG != null");
            canvasBG.SetActive(isActive);
        }
        if (canvasFG != null)
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI ShowLoadingUI canvasFG != null");
            // Every call resets the foreground to its confirm state: confirm button shown, retry
            // panel and slider hidden. Callers that need another state change it afterwards.
            GameObject confirm = canvasFG.FindObject("ConfrimBtn");
            if(confirm != null)
            {
                confirm.SetActive(true);
            }
            var retryObj = canvasFG.FindObject("RetryObj");
            if (retryObj != null)
            {
                retryObj.SetActive(false);
            }

            var loadingsliderObj = canvasFG.FindObject("LoadingSlider");
            if (loadingsliderObj != null)
            {
                loadingsliderObj.SetActive(false);
            }

            canvasFG.SetActive(isActive);
        }
    }

    /// <summary>
    /// Handles a failed load: it queues the URLs again, then either shows the retry panel or, after
    /// two retry screens, loads the Default scene. Example: mRetryTimes going 0 to 1 and then 1 to
    /// 2 each shows the panel. At 2 the check mRetryTimes &gt; 1 holds, so the count resets to 0
    /// and Default loads.
    /// </summary>
    public void RetryLoadRes(BotResInfos infos, bool isReRequest = false)
    {
        // Makes the next ConfirmLoading skip the confirm button.
        needShowGui = false;

        mBotResInfos = infos;

        mTaskCount = mBotResInfos.infos.Count;
        
        foreach (var info in progressPer)
        {
            if (mBotResInfos.infos.TryGetValue(Convert.ToInt32(info.Key), out var resInfo) && !mDownloadLinksList.Contains(resInfo.resUrl))
            {
                mDownloadLinksList.Add(resInfo.resUrl);
            }
        }

        if(mRetryTimes > 1)
        {
            mRetryTimes = 0;
            needShowGui = true;
            LoadDefaultScene();
            return;
        }
        
        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " show UI");
        mRetryTimes ++;
        ShowLoadingUI(true);
        if(canvasFG != null && canvasFG.active)
        {
            GameObject confirm = canvasFG.FindObject("ConfrimBtn");
            if(confirm != null)
            {
                confirm.SetActive(false);
            }
            var loadingsliderObj = canvasFG.FindObject("LoadingSlider");
            if(loadingsliderObj != null)
            {
                loadingsliderObj.SetActive(false);
            }

            var retryObj = canvasFG.FindObject("RetryObj");
            retryObj.SetActive(true);
            var retryBtn = retryObj.GetComponentInChildren<Button>() ;
            retryBtn.onClick.AddListener(() =>
            {
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " Click Btn--->");

                // Passing true also destroys objects already loaded from the bundles, so the retry
                // starts with no bundle loaded.
                AssetBundle.UnloadAllAssetBundles(true);

                retryObj.SetActive(false);
                // isReRequest true hands the retry back to UASceneManager.LoadRes for the bot.
                // Otherwise the slider is reset to 0 and UIGearImpl runs again with the same
                // infos.
                if (isReRequest)
                {
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "--->UASceneManager.self.LoadRes(" + infos.botId + ")");
                    UASceneManager.self.LoadRes(infos.botId);
                }
                else
                {
                    var sliderObj = canvasFG.FindObject("LoadingSlider");
                    if (sliderObj != null)
                    {
                        sliderObj.GetComponent<Slider>().value = 0;
                        sliderObj.SetActive(true);
                    }
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " 重新执行协程UIGearImpl");
                    StartCoroutine(UIGearImpl(infos));
                }

            });

        }
        
    }

    /// <summary>
    /// Public entry for loading with the loading screen; all the work is in ConfirmLoading.
    /// </summary>
    public void LoadResWithUi(BotResInfos currentBotResInfos)
    {
        ConfirmLoading(currentBotResInfos);
    }

    /// <summary>
    /// Loads the scene named "Default" synchronously by name, without asset bundles.
    /// </summary>
    private void LoadDefaultScene()
    {
        SceneManager.LoadScene("Default");
    }

    /// <summary>
    /// Loads a bot's scene without downloading, relying on the scene and avatar info cached by
    /// earlier loads. It falls back to RetryLoadRes when no scene name can be found.
    /// </summary>
    public void LoadSceneDirectly(BotResInfos infos)
    {
        ShowLoadingUI(false);
        UASceneManager.self.SetCurrentResInfos(infos);
        if (!string.IsNullOrEmpty(UASceneManager.self.mCurSceneName))
        {
            mSceneDataModel.sceneName = UASceneManager.self.mCurSceneName;
        }
        else
        {
            var sceneInfo = SceneInfoCacheUtils.GetInstance().GetDefaultSceneInfo(infos.avcVersion);
            if (sceneInfo != null && !string.IsNullOrEmpty(sceneInfo.sceneName))
            {
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "there is a sceneInfo in db sceneInfo.sceneName = " + sceneInfo.sceneName);
                mSceneDataModel.sceneName = sceneInfo.sceneName;
                // Stored back so the next load picks the same scene without a cache lookup.
                UASceneManager.self.mCurSceneName = mSceneDataModel.sceneName;
                
            }
            else
            {
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "there is no sceneInfo witch avcVersion is " + infos.avcVersion + " in db , going to show retryUi");
                RetryLoadRes(infos);
                return;
            }
        }

        var tmp = SceneManager.GetActiveScene().name;
        if (tmp.Equals(mSceneDataModel.sceneName))
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "LoadSceneDirectly the scene is already loaded ~ ");
            ShowAvatar();
            if (canvasFG == null ||(canvasFG != null && !canvasFG.active))
            {
                BridgeUtils.SetOutterMainfFrameVisble(true);
            }
            return;
        }
        mSceneDataModel.ObjAndTypes.Add(UniConfig.TAG_MODELINSTANCE, "Avatar");
        pelnetroDataCenter.mSceneDataModels.Add(0, mSceneDataModel);

        SceneModel sceneModel = new SceneModel();
        var sceneComponentModel = new SceneComponentModel();
        var dic = mSceneDataModel.ObjAndTypes;

        sceneComponentModel.Init(mSceneDataModel.sceneName, dic);
        var bindableComponent = new BindableValue<SceneComponentModel>(sceneComponentModel);

        sceneModel.Add("SceneComponentModel", bindableComponent);
        scenes.Add(sceneComponentModel.sceneName.value, sceneModel);
        GameObjectModel gom = scenes[mSceneDataModel.sceneName];
        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "everything looks ok going to load " + ResourceUtils.GetResPathStr(infos.botId, infos.avcVersion));
        // The cached avatar is looked up by bot id, the fixed "0" and avcVersion. When none is
        // found, the current avatar info is left as it was.
        var avatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(infos.botId, "0", infos.avcVersion);
        if(avatarInfo != null)
        {
            UASceneManager.self.SetCurAvatarInfo(avatarInfo);
        }
        else
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "get avatarInfo from db is null");
        }
        StartCoroutine(LoadSceneFromAB(gom, infos, ResourceUtils.GetResPathStr(infos.botId, infos.avcVersion), false));

    }


    /// <summary>
    /// Builds a GameObjectModel for each object named in the scene component: it loads that
    /// object's GameObject resource and registers the model in the data center under the same key.
    /// This is how ShowAvatar finds TAG_MODELINSTANCE. The scene must first have been registered by
    /// UIGearImpl or LoadSceneDirectly for the lookups below.
    /// </summary>
    public void InitScene()
    {
        if (mSceneDataModel == null)
        {
            return;
        }
        GameObjectModel sceneGom = scenes[mSceneDataModel.sceneName];
        var components = sceneGom.mComponents["SceneComponentModel"];
        if (components == null)
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "InitScene, scene GameObjectModel has no scene list");
            return;
        }
        var SceneComponent = components[0] as BindableValue<SceneComponentModel>;
        if (SceneComponent == null)
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "InitScene, scene GameObjectModel has no scene component");
            return;
        }
        var value = SceneComponent.value;
        if (value == null)
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "InitScene, SceneComponentModel's value is null");
            return;
        }
        var sceneCompo = value.sceneComponentNames;
        foreach (var objectKey in sceneCompo)
        {
            var obj = ResourceUtils.loadResource(objectKey.Key, string.Empty, string.Empty, "GameObject");
            var go = obj as GameObject;
            var model = GameObjectModelGenerator.InitGameObjectModel(objectKey.Value, go);
            pelnetroDataCenter.mGameObjectModels.Add(objectKey.Key, model);
        }
        // The outer frame is shown when there is no foreground canvas or the canvas is active.
        if (canvasFG == null || (canvasFG != null && canvasFG.active))
        {
            BridgeUtils.SetOutterMainfFrameVisble(true);
        }
    }

    /// <summary>
    /// Resolves the scene's asset bundle, then loads the scene synchronously or asynchronously. A
    /// load exception, an empty result or a name mismatch each lead to RetryLoadRes.
    /// </summary>
    IEnumerator LoadSceneFromAB(GameObjectModel gameObjectModel, BotResInfos infos, string path = "", bool isSync = true)
    {
        var list = gameObjectModel.mComponents["SceneComponentModel"];
        if (list == null) yield break;
        var bc = list[0] as BindableValue<SceneComponentModel>;
        var scm = bc.value;
        string sceneName = scm.sceneName.value;
        // The bundle name is derived from the scene name. LoadResourceFromAb returns a string that
        // isAbMatchResWithName then compares against the expected scene name.
        var abName = ResourceUtils.resName2abName(sceneName);
        var sceneNameAb = string.Empty;
        try
        {
            sceneNameAb = (string)ResourceUtils.LoadResourceFromAb(abName, sceneName, path, "Scene");
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "sceneNameAb = " + sceneNameAb);
            if(sceneName != null && string.IsNullOrEmpty(sceneNameAb))
            {
                RetryLoadRes(infos);
                yield break;
            }
        }
        catch(Exception e)
        {
            LogUtils.d(TAG + e.Message );
            RetryLoadRes(infos);
            yield break;

        }

        if (ResourceUtils.isAbMatchResWithName(sceneNameAb, sceneName) && isSync)
        {
            SceneManager.LoadScene(sceneName);
        }
        else if (ResourceUtils.isAbMatchResWithName(sceneNameAb, sceneName) && !isSync)
        {
            AsyncOperation loadSceneAsyncOperation = SceneManager.LoadSceneAsync(sceneName);
            // With allowSceneActivation false, Unity holds the load at progress 0.9 and isDone
            // stays false, so the loop has to end by allowing activation.
            loadSceneAsyncOperation.allowSceneActivation = false;
            while (!loadSceneAsyncOperation.isDone)
            {
                if(canvasFG && canvasFG.active)
                {
                    var canvas = canvasFG.GetComponent<Canvas>();

                    var slider = canvas.GetComponentInChildren<Slider>();
                    slider.value = loadSceneAsyncOperation.progress;
                    if (0.9 - slider.value > 0.001)
                    {
                        // 资源加载完成，更新资源状态
                        LogUtils.d(TAG, "canvasFG is not null save avcfg botId = " + infos.botId + " avcVersion = " + infos.avcVersion + " maxCount = " + infos.maxCount);
                        // Before activation, the bot's config and resource infos are saved so
                        // later loads can use the cached state.
                        AvCfgCacheUtil.GetInstance().SetAvCfg(infos);
                        BotResourceInfoCacheUtil.GetInstance().SaveResInfos(infos);

                        slider.value = 1;
                        loadSceneAsyncOperation.allowSceneActivation = true;
                        yield break;
                    }
                }
                else
                {
                    if (0.9 - loadSceneAsyncOperation.progress > 0.001)
                    {
                        // 资源加载完成，更新资源状态
                        LogUtils.d(TAG, "canvasFG is null save avcfg botId = " + infos.botId + " avcVersion = " + infos.avcVersion + " maxCount = " + infos.maxCount);
                        AvCfgCacheUtil.GetInstance().SetAvCfg(infos);
                        BotResourceInfoCacheUtil.GetInstance().SaveResInfos(infos);

                        loadSceneAsyncOperation.allowSceneActivation = true;
                        yield break;
                    }

                }

                // Waits one frame between checks.
                yield return null;

            }

        }
        else
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "sceneNameAb = " + sceneNameAb + " sceneName = " + sceneName);
            RetryLoadRes(infos);
        }

    }

    private void OnDestroy()
    {
        UniEventManager.Instance.RemoveListener<UaUiEvent>(OnResLoaingEvent);
    }
    /// <summary>
    /// Handles only eventId 0, and only while the background canvas is active. Each image file that
    /// exists is loaded as a texture through ResourceUtils with 1080 by 1920 and set as the image's
    /// override sprite with a centre pivot. A missing file leaves its image unchanged.
    /// </summary>
    private void OnResLoaingEvent(UaUiEvent loadingEvent)
    {
        LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "OnResLoaingEvent loadingEvent.eventId = " + loadingEvent.eventId);
        switch (loadingEvent.eventId)
        {
            
            case 0:

            if(canvasBG != null && canvasBG.active)
            {
                var descImagePath = loadingEvent.descImagePath;
                var descTextImagePath = loadingEvent.descTextImagePath;
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "OnResLoaingEvent descImagePath = " + descImagePath + " descTextImagePath = " + descTextImagePath);

                var loadingDescObjBG = canvasBG.FindObject("LoadingBGIMG");
                if (loadingDescObjBG != null)
                {
                    var image = loadingDescObjBG.GetComponent<Image>();
                    if (File.Exists(descImagePath))
                    {
                        var ficon = ResourceUtils.GetTextureFromPath(descImagePath, 1080, 1920);
                        var faceSprite = Sprite.Create(ficon, new Rect(0, 0, ficon.width, ficon.height), new Vector2(0.5f, 0.5f));
                        image.overrideSprite = faceSprite;
                    }
                }

                var loadingDescObj = canvasBG.FindObject("LoadingDescIMG");
                if (loadingDescObj != null)
                {
                    var image = loadingDescObj.GetComponent<Image>();
                    if (File.Exists(descTextImagePath))
                    {
                        var ficon = ResourceUtils.GetTextureFromPath(descTextImagePath, 1080, 1920);
                        var faceSprite = Sprite.Create(ficon, new Rect(0, 0, ficon.width, ficon.height), new Vector2(0.5f, 0.5f));
                        image.overrideSprite = faceSprite;
                    }
                }

            }



                break;
        }
        
    }

    #endregion

    #region methods

    /// <summary>
    /// Called before each restart so RealDownload starts only links that have not finished in this
    /// run.
    /// </summary>
    private void RemoveCompletedLink()
    {
        for (int i = 0; i < mCompleteLinksList.Count; i++)
        {
            mDownloadLinksList.Remove(mCompleteLinksList[i]);
        }
    }
    /// <summary>
    /// Stops every queued link through DownloadFileManager, whether it has started or not.
    /// </summary>
    private void StopAllDownload()
    {
        for (int i = 0; i < mDownloadLinksList.Count; i++)
        {
            Singleton<DownloadFileManager>.Instance.StopDownload(mDownloadLinksList[i]);
        }
    }
    /// <summary>
    /// Completion callback for one URL, which RealDownload also calls directly when the zip is
    /// already on disk. It records the completion and resets the stall snapshot, then flags the end
    /// of downloading when every task is done. After that it unzips the file and runs the type's
    /// config handler.
    /// </summary>
    private void OnComplete(string url, string path)
    {
        var resInfo = GetResInfoByURL(url, mBotResInfos);
        var info = GetProgressInfoByURL(resInfo);
        isCompleteOne = true;

        mCompleteLinksList.Add(url);
        Singleton<DownloadFileManager>.Instance.StopDownload(url);

        // If no other download reports progress, the next stall check in PingNetworkAndDownload
        // finds both still "0" and calls RealDownload for the remaining links.
        mCurrentProgress = mLastProgress = "0";

        if (mTaskCount == mCompleteLinksList.Count)
        {
            isCompleted = true;
            StopCoroutine(PingNetworkAndDownload());
            StopCoroutine(CheckNetworkAndDownload());
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " 已经全部下载完成，停止下载的协程！");
        }

        try
        {
            // State 0 is saved with the zip path before unpacking. State 1 is set on the in-memory
            // info only after unpacking succeeds.
            resInfo.resLocalState = 0;
            resInfo.zipFilePath = path;
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "LoadingTask resInfo.zipFilePath2: " + resInfo.zipFilePath);
            BotResourceInfoCacheUtil.GetInstance().SaveResInfo(resInfo);
            // Unpacks into the bot's resource folder for this avcVersion, the same path the UI
            // handler and LoadSceneFromAB read from.
            string decomPath = ResourceUtils.GetResPathStr(mBotResInfos.botId, resInfo.avcVersion);

            var result = ZipUtils.DecompressSync(resInfo.zipFilePath, decomPath);
            if (result)
            {
                resInfo.filePath = decomPath;
                resInfo.resLocalState = 1;
                LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "--info.Key(RegisteCompleteBack)-->" + info.Key);
                // A non-zero handler result marks the whole load as broken, which UIGearImpl turns
                // into a retry once downloading ends.
                if(compleDelegatePer.ContainsKey(info.Key))
                {
                    var ret = compleDelegatePer[info.Key](mBotResInfos.botId, resInfo);
                    if (ret != 0)
                    {
                        mBotResInfos.isBroken = true;
                    }
                }
            }
            else
            {
                mBotResInfos.isBroken = true;
                LogUtils.d(TAG + resInfo.resType + "类型资源解压失败");
            }
        }
        catch (Exception e)
        {
            mBotResInfos.isBroken = true;
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " error msg==>" + e.Message);
        }
    }

    #endregion

    #region coroutine

    /// <summary>
    /// Resets the per-run state, then runs PingNetworkAndDownload pass after pass until OnComplete
    /// sets isCompleted. Clearing isBroken here means only failures from this run count.
    /// </summary>
    IEnumerator CheckNetworkAndDownload()
    {
        isCompleted = false;
        mCompleteLinksList.Clear();
        mBotResInfos.isBroken = false;
        while (!isCompleted)//如果没有下载完成
        {
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "check network!");
            yield return StartCoroutine(PingNetworkAndDownload());//进入Ping网络链接并下载
        }
    }

    /// <summary>
    /// 下载资源流程中的核心协程（ 1. Ping当前网络，约2秒里Ping通当前网路即可下载
    ///                           2. 停止主要是更换网络时会停止当前所有下载，实现Ping或网络更换会启动下载）
    /// </summary>
    /// <returns>The download.</returns>
    IEnumerator PingNetworkAndDownload()
    {
        // One pass: about 2.2 s with no ping reply counts as no network and stops all downloads.
        // After a reply it waits 0.5 s, then restarts downloading if the network has just come
        // back or the progress text has not changed.
        Ping ping = new Ping("www.qq.com");//网络检测
        int t = 0;
        while (!ping.isDone)
        {
            yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.1f);
            // t counts 0.1 s waits and is checked after each wait, so the timeout fires on the
            // 22nd wait, about 2.2 s.
            if (t > 20)//Ping约2秒后还未检测到网络则可以认为Wifi断开，或者Wifi还不存在
            {
                t = 0;
                mWifiFlag = false;
                StopAllDownload();
                yield break;//跳出当前协程
            }
            t++;
        }
        if (ping.isDone)
        {
            mLastProgress = mCurrentProgress;
            yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.5f);
            if (isCompleted)
            {
                yield break;
            }
            // The first pass, or a pass after a timeout, finds mWifiFlag false and restarts all
            // unfinished links.
            if (!mWifiFlag)
            {
                mWifiFlag = true;
                StopAllDownload();

                RemoveCompletedLink();
                isCompleteOne = false;
                RealDownload();
            }
            // Example: mLastProgress "35.20" still equal to "35.20" after 0.5 s restarts the
            // unfinished links. A change from "35.20" to "36.10" leaves them running.
            if (!isCompleted && mCurrentProgress == mLastProgress)//考虑Ping下载能Ping通但是下载的情况（下载下不来就会重新下载）
            {
                StopAllDownload();
                RemoveCompletedLink();
                isCompleteOne = false;
                RealDownload();
            }
        }
    }

    /// <summary>
    /// 根据下载链接集合上线任务信息队列
    /// </summary>
    private void RealDownload()
    {
        // Starts the queued links in order. A link whose zip already exists is completed at once
        // through OnComplete; otherwise progress and completion callbacks are registered and the
        // request is sent. When nothing has completed yet in this pass, the loop stops after the
        // first request, so links with no zip on disk start one per pass.
        for (var i = 0; i < mDownloadLinksList.Count; i++)
        {
            var url = mDownloadLinksList[i];
            var resInfo = GetResInfoByURL(url, mBotResInfos);
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "LoadingTask resInfo.resUrl: " + url );
            UnityWebRequest unityWebRequest;
            var downloadHandler = Singleton<DownloadFileManager>.Instance.StartDownload(url, UniConfig.ANDROID_ZIP_PATH, out unityWebRequest);

            // A null handler ends the whole pass, leaving the later links for the next one.
            if(downloadHandler == null)
            {
                LogUtils.e("kpw debug Unity Res::ResLoadingUI " + "downloadHandler is null!!");
                return;
            }

            var info = GetProgressInfoByURL(resInfo);

            var path = downloadHandler.DirectoryPath + "/" + downloadHandler.FileName;
            // A zip that already exists on disk is treated as downloaded and handled right away
            // through OnComplete. No request is sent for it.
            if (File.Exists(path))
            {
                LogUtils.e(TAG + downloadHandler.FileName + " 文件已存在！！path:" + path);
                OnComplete(url, path);
                continue;
            }

            downloadHandler.RegisteCompleteBack(OnComplete);

            // Maps this file's 0 to 1 progress into its share of the slider. Example: SCENE at 0.5
            // gives 0.5 × 0.4 + 0.1 = 0.3, and BOT at 0.25 gives 0.25 × 0.4 + 0.5 = 0.6.
            // mCurrentProgress becomes a percent string such as "50.00", which the stall check
            // compares.
            downloadHandler.RegisteProgressBack((float progress) => {
                var canvas = canvasFG.GetComponent<Canvas>();

                var slider = canvas.GetComponentInChildren<Slider>();
                mCurrentProgress = (progress * 100).ToString("0.00");
                try
                {
                    float addPregress = 0;
                    switch (info.Key)
                    {
                        case UniAvataResourceType.UAVATA_RESOURCE_TYPE_BOT:
                            addPregress = totalprogress_ui + totalprogress_scene;
                            break;
                        case UniAvataResourceType.UAVATA_RESOURCE_TYPE_UI:
                            addPregress = 0;
                            break;
                        case UniAvataResourceType.UAVATA_RESOURCE_TYPE_SCENE:
                            addPregress = totalprogress_ui;
                            break;
                    }
                    slider.value = progress * info.Value + addPregress;
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + "progress = " + progress + " info.Value = " + info.Value + " slider.value = " + slider.value) ;
                }
                catch (Exception e)
                {
                    mBotResInfos.isBroken = true;
                    LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " error msg++++>" + e.Message);
                }
            });


            unityWebRequest.SendWebRequest();
            // isCompleteOne true means a zip was already handled in this pass, so the loop goes on
            // and sends the next request too.
            if (!isCompleteOne)
            {
                break;
            }
            LogUtils.d("kpw debug Unity Res::ResLoadingUI " + " unityWebRequest.isDone = " + unityWebRequest.isDone);
        }
    }



    #endregion

    #region privates

    /// <summary>
    /// 根据URL获取任务中心ResInfo Model， 方便上层调用获取解析链接资源
    /// </summary>
    /// <param name="url"></param>
    private ResInfo GetResInfoByURL(string url, BotResInfos botResInfos)
    {
        // Returns the first entry whose resUrl equals url. Returns null when there is no match or
        // botResInfos is null.
        if (botResInfos == null)
        {
            return null;
        }

        ResInfo resInfo = null;

        var infos = botResInfos.infos;
        foreach (var info in infos)
        {
            if (info.Value.resUrl == url)
            {
                resInfo = info.Value;
                break;
            }
        }
        return resInfo;
    }

    /// <summary>
    /// 根据ResInfo的下载链接获取对应的资源类型及进度比例
    /// </summary>
    /// <param name="info"></param>
    private KeyValuePair<UniAvataResourceType, float> GetProgressInfoByURL(ResInfo info)
    {
        // Checks every type and keeps the last match. With no match, the result is the default
        // pair: a zero share and the enum's default value. It reads mBotResInfos, not a passed-in
        // set.
        var result = new KeyValuePair<UniAvataResourceType, float>();

        foreach (var info1 in progressPer)
        {
            if (mBotResInfos.infos.TryGetValue(Convert.ToInt32(info1.Key), out var resInfo) && resInfo.resUrl == info.resUrl)
            {
                result = info1;
            }
        }
        return result;
    }

    #endregion
}
