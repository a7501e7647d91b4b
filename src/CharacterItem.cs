/*
 * Drives one selectable character card in a scrolling list. InitItem receives a bot's resource
 * list and compares each resource against cached zip files and cached metadata. From that it
 * decides whether the card shows not-open, bind, download (with a size in MB) or activated state,
 * and SetGoState shows one of those widgets while hiding the rest. Download progress, per-zip
 * completion, whole-bot completion, stop and bot-change events arrive through EventDispatcher
 * listeners registered in OnEnable. Each completed zip is unpacked and handed to a per-type parser
 * in compleDelegatePer, which reads the unpacked config JSON into scene, avatar or loading-UI
 * data. Clicks either start the download through BotResDownloadManager or load the scene via
 * UASceneManager.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using jce;
using MiniJSON;
using Manager;
using Manager.EventManager;

/// <summary>
/// Character item.
/// </summary>
public class CharacterItem : MonoBehaviour
{
    /// <summary>
    /// Prefix for LogUtils messages; most log lines in this class also repeat the same prefix
    /// inline.
    /// </summary>
    const string TAG = "kpm Unity--->CharacterItem ";

    /// <summary>
    /// Awake collects the download button, activated flag, bind button, progress bar and not-open
    /// flag in m_uiGoList so SetGoState can switch between them; m_BtnText shows either the
    /// download size or the activate label.
    /// </summary>
    [SerializeField] private Button m_DownloadBtn;
    [SerializeField] private Text m_BtnText;
    [SerializeField] private Slider m_ProgressBar;
    [SerializeField] private Text m_ProgressBarTxt;
    [SerializeField] private Button m_BindBtn;
    [SerializeField] private Image m_activedFlag;

    /// <summary>
    /// Resources of the bot this card represents, set by InitItem; the event handlers return early
    /// while it is null and ignore events for any other botId.
    /// </summary>
    private BotResInfos mCurrentBotResInfos;

    /// <summary>
    /// Set only by OnBotResInfosComplete; once true, the download button loads the scene instead of
    /// starting another download.
    /// </summary>
    private bool isDownloadFinished = false;

    /// <summary>
    /// Card background: its texture comes from LoadLocalTexture, its color switches between
    /// mGrayMask and white, and its Animator and MoveXYEffect drive the card animation.
    /// </summary>
    [SerializeField] private RawImage m_bg2;
    private string texURL = "http://img.manew.com/data/attachment/forum/201812/26/022454ny2hay2sx1125565.jpg";

    [SerializeField] Image m_notOpenFlag;
    RawImage m_effectImg;//上层Raw Image

    /// <summary>
    /// Estimated bytes still to fetch, plus one per missing zip file; any value above zero keeps
    /// the card in download mode, and zero or less means activate.
    /// </summary>
    private float mNeedToDownloadSize = 0f;

    /// <summary>
    /// Set only by OnSceneComplete from the event arguments.
    /// </summary>
    private AsyncOperation mAo;

    private ScrollRect mScrollView;

    /// <summary>
    /// Tint applied to the background for bots that have no resources.
    /// </summary>
    readonly Color32 mGrayMask = new Color32(113, 113, 113, 255);

    /// <summary>
    /// Material put on the download button image in activate state; download state clears it to
    /// null.
    /// </summary>
    [SerializeField] private Material m_flareEffect;

    private Animator m_animator;

    /// <summary>
    /// The five state widgets that SetGoState toggles, filled in Awake.
    /// </summary>
    List<GameObject> m_uiGoList;

    /// <summary>
    /// Highest progress reported since the last completed resource; reset to 0 in
    /// OnResInfoComplete.
    /// </summary>
    private float m_progressValue;

    private string sysModel = string.Empty;

    // UI ZIP PACK PARSE FUNC MAP
    readonly Dictionary<UniAvataResourceType, Func<Int32, ResInfo, Int32>> compleDelegatePer = new Dictionary<UniAvataResourceType, Func<Int32, ResInfo, int>>()
    {
        {
            UniAvataResourceType.UAVATA_RESOURCE_TYPE_UI,(botId,resInfo)=>{
                // Loading-UI parser. It reads the unpacked config, and when it has a loadingUi
                // object it builds the description image and text image paths as
                // resPath/name.suffix and raises a UaUiEvent with eventId 0. Example: resPath /x,
                // descImage bg and descImageSuffix png give /x/bg.png. Missing keys or unreadable
                // files are only logged, and this parser returns 0 in every case.
                string cfgPath = ResourceUtils.GetCfgPathStr(botId,resInfo);
                string resPath = ResourceUtils.GetResPathStr(botId, resInfo.avcVersion);
                LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_UI cfgPath = " + cfgPath);

                try
                {
                    var cfgJson = File.ReadAllText(cfgPath);
                    LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);

                    var dict = Json.Deserialize(cfgJson) as Dictionary<String, object>;
                    LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_SCENE dict = " + dict);

                    // A config without loadingUi, or one that is not a JSON object, raises no
                    // event.
                    if (dict != null && dict.TryGetValue("loadingUi", out object uiDict))
                    {
                        var loadingUi = uiDict as Dictionary<string, object>;
                        string descImagePath = resPath + "/" + System.Convert.ToString(loadingUi["descImage"])
                                                       + "." + System.Convert.ToString(loadingUi["descImageSuffix"]);

                        UaUiEvent evt = new UaUiEvent();
                        evt.eventId = 0; // show
                        evt.descImagePath = descImagePath;
                        string descTextImagePath = resPath + "/" + System.Convert.ToString(loadingUi["descTextImage"])
                                                           + "." + System.Convert.ToString(loadingUi["descTextImageSuffix"]);

                        evt.descTextImagePath = descTextImagePath;
                        LogUtils.d("kpm Unity--->CharacterItem going to raise UiEvent");
                        UniEventManager.Instance.Raise(evt);
                    }

                }
                catch (System.Exception ex)
                {
                    LogUtils.d("kpm Unity--->CharacterItem  error msg: " + ex.Message);
                }
                return 0;
            }
        },

        // SCENE ZIP PACK PARSE FUNC
       {
           UniAvataResourceType.UAVATA_RESOURCE_TYPE_SCENE,(botId,resInfo)=>{
               // Scene parser. Every top-level config value that is a JSON object becomes a
               // SceneInfo keyed by its config key, and the whole set is saved to
               // SceneInfoCacheUtils. The entry marked isDefault 1 becomes UASceneManager's
               // current scene name. Returns 0 on success and -1 when reading or parsing throws.
               SceneInfos sceneInfos  = new SceneInfos();


               LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_SCENE cfgPath = " + ResourceUtils.GetCfgPathStr(botId,resInfo));

               string defaultSceneName = string.Empty;
               try
               {
                   var cfgJson = File.ReadAllText(ResourceUtils.GetCfgPathStr(botId,resInfo));
                   LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_SCENE cfgJson = " + cfgJson);
                   var sceneDict = Json.Deserialize(cfgJson) as Dictionary<String, object>;
                   // If the config is not a JSON object, sceneDict is null, this line throws, and
                   // control goes to OnErr without saving anything.
                   LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_SCENE sceneDict = " + sceneDict + " " + sceneDict.Count + " " + sceneDict.Keys + " " + sceneDict.Values);



                   foreach(var item in sceneDict)
                   {
                       SceneInfo sceneInfo = new SceneInfo();
                       var sceneInfoJson = item.Value as Dictionary<string, object>;
                       LogUtils.d("kpm Unity--->CharacterItem sceneInfoJson = " + sceneInfoJson);
                       // Non-object values are skipped rather than failing the parse.
                       if (sceneInfoJson == null) continue;

                       sceneInfo.avcVersion = resInfo.avcVersion;
                       // A missing key throws KeyNotFoundException, which sends the whole parse to
                       // OnErr.
                       sceneInfo.sceneNameAlias = System.Convert.ToString(sceneInfoJson["sceneNameAlias"]);
                       sceneInfo.sceneName = System.Convert.ToString(sceneInfoJson["sceneName"]);
                       sceneInfo.sceneNameFile = System.Convert.ToString(sceneInfoJson["sceneNameFile"]);
                       sceneInfo.isDefault = System.Convert.ToInt32(sceneInfoJson["isDefault"]);
                       // When several entries have isDefault 1, the last one visited wins.
                       if (sceneInfo.isDefault == 1)
                       {
                           defaultSceneName = sceneInfo.sceneName;
                       }
                       LogUtils.d("kpm Unity--->CharacterItem sceneInfo = " + sceneInfo);
                       sceneInfos.infos.Add(item.Key, sceneInfo);
                   }

                   // Saved only after every entry has parsed, so a failure leaves the scene cache
                   // unchanged by this call.
                   SceneInfoCacheUtils.GetInstance().SaveSceneInfos(sceneInfos);
               }
               catch (System.Exception ex)
               {
                   LogUtils.d("kpm Unity--->CharacterItem  err msg:" + ex.Message);
                   goto OnErr;
               }

               LogUtils.d("kpm Unity--->CharacterItem default scene name:" + defaultSceneName);
               // The current scene name changes only when a default was found; otherwise
               // UASceneManager keeps its previous name.
               if (!string.IsNullOrEmpty(defaultSceneName))
               {
                   UASceneManager.self.mCurSceneName = defaultSceneName;
               }
               return 0;
               OnErr:
               LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_SCENE OnErr");
               return -1;
           }
       },


        // BOT ZIP PACK PARSE FUNC
        {
            UniAvataResourceType.UAVATA_RESOURCE_TYPE_BOT,(botId,resInfo)=>{
                // Bot parser. It expects a config object keyed by the botId as a string, whose
                // entry holds rig, suit and action objects, and turns each of them into info
                // objects on a fresh AvatarInfo. Any missing or non-object section jumps to OnErr
                // and returns -1 before anything is stored.
                AvatarInfo avatarInfo = new AvatarInfo();
                avatarInfo.botId = botId;
                avatarInfo.avcVersion = resInfo.avcVersion;
                LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_BOT cfgPath = " + ResourceUtils.GetCfgPathStr(botId,resInfo));

                try
                {
                    var cfgJson = File.ReadAllText(ResourceUtils.GetCfgPathStr(botId,resInfo));
                    LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_BOT botId = " + botId + ", cfgJson = " + cfgJson);

                    var dict = Json.Deserialize(cfgJson) as Dictionary<String, object>;
                    if (dict == null)
                    {
                        LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + " convert to dict is null");
                        goto OnErr;
                    }
                    LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_BOT botId = " + botId + " " + dict);
                    // The indexer throws if the botId key is absent, and the catch below routes
                    // that to OnErr too; for example, botId 1234 looks up the key "1234".
                    var botInfoJson = dict[Convert.ToString(botId)] as Dictionary<String, object>;
                    if (botInfoJson == null)
                    {
                        LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + " dict get " + botId + " to avatarInfoJson is null");
                        goto OnErr;
                    }

                    // rig
                    var rigInfoJson = botInfoJson["rig"] as Dictionary<String, object>;
                    LogUtils.d("kpm Unity--->CharacterItem ===rigInfoJson==>" + rigInfoJson);
                    if (rigInfoJson == null)
                    {
                        
                        LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + " avatarInfoJson get rig to rigInfoJson is null " + botInfoJson["rig"]
                                  + botInfoJson["rig"].GetType());
                        goto OnErr;
                    }
                    // rigNameFile is always empty here; only the alias and name come from the
                    // config.
                    RigInfo rigInfo = new RigInfo()
                    {
                        rigNameAlias = Convert.ToString(rigInfoJson["rigNameAlias"]),
                        rigName = Convert.ToString(rigInfoJson["rigName"]),
                        rigNameFile = string.Empty
                    };
                    avatarInfo.avatarRigInfo = rigInfo;

                    // suit
                    var suitJson = botInfoJson["suit"] as Dictionary<String, object>;
                    LogUtils.d("kpm Unity--->CharacterItem ==>suitJson==>" + suitJson);
                    if (suitJson == null)
                    {
                        LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + " avatarInfoJson get suit to suitJson is null");
                        goto OnErr;
                    }
                    // Each suit is keyed by its config key; a single non-object entry fails the
                    // whole bot.
                    foreach (var item in suitJson)
                    {
                        var suitInfoJson = item.Value as Dictionary<String, object>;
                        if (suitInfoJson == null)
                        {
                            LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + " " + item.Value + " to suitInfoJson is null");
                            goto OnErr;
                        }
                        SuitInfo suitInfo = new SuitInfo()
                        {
                            suitNameAlias = Convert.ToString(suitInfoJson["suitNameAlias"]),
                            suitName = Convert.ToString(suitInfoJson["suitName"]),
                            suitNameFile = Convert.ToString(suitInfoJson["suitNameFile"]),
                            isDefault = Convert.ToInt32(suitInfoJson["isDefault"])
                        };
                        LogUtils.d("kpm Unity--->CharacterItem  suitInfo++++" + suitInfo.ToString());
                        // Only suits flagged 1 become the default. If several are flagged, the
                        // last one visited wins; if none are, defaultSuitInfo stays as AvatarInfo
                        // initialised it.
                        if (suitInfo.isDefault == 1)
                        {
                            AvatarSuitInfo as_info = new AvatarSuitInfo()
                            {
                                suitName = suitInfo.suitName,
                                suitNameAlias = suitInfo.suitNameAlias,
                                suitNameFile = suitInfo.suitNameFile
                            };
                            avatarInfo.defaultSuitInfo = as_info;
                        }
                        avatarInfo.avatarSuitInfos.Add(item.Key, suitInfo);
                    }

                    // action
                    var actionJson = botInfoJson["action"] as Dictionary<String, object>;
                    LogUtils.d("kpm Unity--->CharacterItem ==>actionJson==>" + actionJson);
                    if (actionJson == null)
                    {
                        LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + "get action to actionJson is null");
                        goto OnErr;
                    }
                    foreach (var item in actionJson)
                    {
                        var actionInfoJson = item.Value as Dictionary<String, object>;
                        if (actionInfoJson == null)
                        {
                            LogUtils.d("kpm Unity--->CharacterItem " + cfgJson + " " + item.Value + " to actionInfoJson is null");
                            goto OnErr;
                        }
                        // Every action field except actionGroupName is read with the indexer, so
                        // those four keys must exist or the parse goes to OnErr.
                        ActionInfo actionInfo = new ActionInfo()
                        {
                            actionNameAlias = Convert.ToString(actionInfoJson["actionNameAlias"]),
                            actionName = Convert.ToString(actionInfoJson["actionName"]),
                            actionNameFile = Convert.ToString(actionInfoJson["actionNameFile"]),
                            cameraName = Convert.ToString(actionInfoJson["cameraName"]),
                            actionGroupName = ExtendMethodUtil.GetStringValue(actionInfoJson, "actionGroupName")
                        };
                        LogUtils.d("kpm Unity--->CharacterItem ", "==actionInfo.toString()=" + actionInfo);
                        avatarInfo.avatarActionInfos.Add(item.Key, actionInfo);
                    }

                }
                catch (System.Exception ex)
                {
                    LogUtils.d("kpm Unity--->CharacterItem  ERROR MSG: " + ex.Message);
                    goto OnErr;
                }

                // Reached only when every section parsed. The avatar becomes current in
                // UASceneManager and is cached for GetAvatarInfo, which InitItem and OnUpdateBotId
                // use to check whether suit data has arrived.
                UASceneManager.self.SetCurAvatarInfo(avatarInfo);

                AvatarInfoCacheUtils.GetInstance().SaveAvatarInfo(avatarInfo);
                return 0;

                OnErr:
                LogUtils.d("kpm Unity--->CharacterItem UAVATA_RESOURCE_TYPE_BOT OnErr");
                return -1;
            }
        },

        //props
        {
            UniAvataResourceType.UAVATA_RESOURCE_TYPE_PROPS,(botId,resInfo)=>{


                // Props parser: it only logs and returns 0.
                LogUtils.d("kpm Unity--->CharacterItem ", "UAVATA_RESOURCE_TYPE_PROPS= ");
                try
                {

                }
                catch (System.Exception ex)
                {
                    LogUtils.d("kpm Unity--->CharacterItem  error msg: " + ex.Message);
                }
                return 0;
            }
        }
    };

    /// <summary>
    /// Looks up the scene-wide EffectImg, sizes it to the full screen and hides it, then fills
    /// m_uiGoList. Every serialized widget must be assigned, since each one is dereferenced here.
    /// </summary>
    void Awake()
    {
        m_effectImg = GameObject.Find("EffectImg").GetComponent<RawImage>();
        m_effectImg.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        m_effectImg.enabled = false;

        m_animator = m_bg2.GetComponent<Animator>();
        sysModel = SystemInfo.deviceModel;
        m_uiGoList = new List<GameObject>();
        m_uiGoList.Add(m_activedFlag.gameObject);
        m_uiGoList.Add(m_BindBtn.gameObject);
        m_uiGoList.Add(m_DownloadBtn.gameObject);
        m_uiGoList.Add(m_ProgressBar.gameObject);
        m_uiGoList.Add(m_notOpenFlag.gameObject);
    }

    /// <summary>
    /// Hides the progress bar and enables the shared Scroll View and its CenterOnChild, which is
    /// found by name. The click handlers turn scrolling off, and the stop and completion handlers
    /// turn it back on.
    /// </summary>
    void Start()
    {
        m_ProgressBar.gameObject.SetActive(false);
        mScrollView = GameObject.Find("Scroll View").GetComponent<ScrollRect>();
        mScrollView.enabled = true;
        mScrollView.GetComponent<CenterOnChild>().enabled = true;
    }

    /// <summary>
    /// Subscribes to download progress, per-resource completion, whole-bot completion, stop and
    /// bot-change events. Since each card subscribes to the same event names, the handlers filter
    /// by botId themselves.
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.Instance.AddListener<ResInfo, float>("on_res_progress", OnResInfoProgress);
        EventDispatcher.Instance.AddListener<ResInfo, string>("on_res_complete", OnResInfoComplete);
        EventDispatcher.Instance.AddListener<BotResInfos>("on_character_complete", OnBotResInfosComplete);
        EventDispatcher.Instance.AddListener("stop_download", OnStopDonload);
        EventDispatcher.Instance.AddListener("update_botId", OnUpdateBotId);
    }

    void OnDisable()
    {
        // Every listener added in OnEnable is removed here, so each enable adds them only once.
        EventDispatcher.Instance.RemoveListener<ResInfo, float>("on_res_progress", OnResInfoProgress);
        EventDispatcher.Instance.RemoveListener<ResInfo, string>("on_res_complete", OnResInfoComplete);
        EventDispatcher.Instance.RemoveListener<BotResInfos>("on_character_complete", OnBotResInfosComplete);
        EventDispatcher.Instance.RemoveListener("stop_download", OnStopDonload);
        EventDispatcher.Instance.RemoveListener("update_botId", OnUpdateBotId);
    }

    /// <summary>
    /// Recomputes the card state after the bound bot changes. The work is queued to Unity's main
    /// thread through Loom because it touches UI components. It uses the same decision logic as
    /// InitItem, but it shows the download button first and zeroes the size before summing.
    /// </summary>
    void OnUpdateBotId()
    {
        Loom.QueueOnMainThread(()=>{
            // mNeedToDownloadSize is reset before the sizes are summed, so each rebuild starts
            // from zero.
            if (mCurrentBotResInfos.infos.Count == 0)
            {
                SetGoState(m_notOpenFlag.gameObject);
                m_bg2.color = mGrayMask;
                m_bg2.material = null;
                return;
            }

            if (!UInfoUtils.IsMyRobots(mCurrentBotResInfos.botId))
            {
                SetGoState(m_BindBtn.gameObject);
                return;
            }

            SetGoState(m_DownloadBtn.gameObject);
            mNeedToDownloadSize = 0f;

            // Cached metadata for this bot and config version. A resource whose file already
            // exists counts as current only if its cached MD5 matches the new one.
            BotResInfos resInfosLocal = BotResourceInfoCacheUtil.GetInstance().GetResInfos(mCurrentBotResInfos.botId, mCurrentBotResInfos.botConf.botAvaCfgVersion);
            foreach (var item in mCurrentBotResInfos.infos)
            {
                ResInfo resInfo = item.Value;

                // For a missing zip, the full size minus any partial .temp bytes is added.
                // Example: zipFileSize 2,500,000 with a 1,000,000-byte temp file gives 1 +
                // 1,500,000 = 1,500,001.
                if (!CheckFileIsExist(resInfo))
                {
                    mNeedToDownloadSize++;  //  不加这个1来判断的话会出现当前资源文件不存在，
                                            //  但刚巧比其它本地文件的md5和当前资源md5一致导致计算出来的mNeedToDownloadSize等于0,
                                            // 然后直接进去了。所以为了稳妥起见进行这个处理
                    mNeedToDownloadSize += resInfo.zipFileSize - GetExistFileSize(resInfo);
                    continue;
                }
                else
                {
                    if (resInfosLocal.infos.TryGetValue(resInfo.resType, out ResInfo resInfoLocal))
                    {
                        if (string.Equals(resInfoLocal.zipFileMD5, resInfo.zipFileMD5))
                        {
                            continue;
                        }
                        else
                        {
                            mNeedToDownloadSize += resInfo.zipFileSize;
                        }
                    }
                    else
                    {
                        mNeedToDownloadSize += resInfo.zipFileSize;
                        continue;
                    }

                }
            }

            // The new resource list replaces the cached one only after the comparison above has
            // used the old values.
            BotResourceInfoCacheUtil.GetInstance().SaveResInfos(mCurrentBotResInfos);
            AvatarInfo avatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(mCurrentBotResInfos.botId, UInfoUtils.GetUid(), mCurrentBotResInfos.avcVersion);
            // Forcing the size to 1 keeps the card in download mode; 1 byte displays as
            // CeilToInt(0.000001) = 1 MB.
            if (mNeedToDownloadSize <= 0f && avatarInfo.avatarSuitInfos.Count == 0)
            {//缓存中avatarInfo.avatarSuitInfos.Count == 0 表示数据还未发送到unity
                mNeedToDownloadSize = 1f;
            }

            var botId = UInfoUtils.GetBotId();
 
            if (mNeedToDownloadSize > 0f)
            {
                // Multiplying bytes by 0.001 twice gives MB, rounded up; for example, 1,500,001
                // bytes shows 2 MB.
                m_BtnText.text = "下载(" + Mathf.CeilToInt(mNeedToDownloadSize * 0.001f * 0.001f) + "MB)";
                m_DownloadBtn.GetComponent<Image>().material = null;
            }
            else
            {
                m_BtnText.text = "激活";
                m_DownloadBtn.GetComponent<Image>().material = m_flareEffect;
                // Only the bot currently selected in UInfoUtils gets the activated flag; other
                // ready bots keep the download button labelled activate.
                if (botId == mCurrentBotResInfos.botId)
                {
                    SetGoState(m_activedFlag.gameObject);
                    m_bg2.color = Color.white;
                }
            }   
        });
    }

    /// <summary>
    /// Restores the card after a download stops. It applies the not-open, bind and current-bot
    /// checks in the same order as InitItem. Otherwise it swaps the progress bar back to the
    /// download button and re-enables the scroll view that the download click turned off.
    /// </summary>
    void OnStopDonload()
    {
        if (mCurrentBotResInfos.infos.Count == 0)
        {
            SetGoState(m_notOpenFlag.gameObject);
            m_bg2.color = mGrayMask;
            m_bg2.material = null;
            return;
        }

        if (!UInfoUtils.IsMyRobots(mCurrentBotResInfos.botId))
        {
            SetGoState(m_BindBtn.gameObject);
            return;
        }

        var botId = UInfoUtils.GetBotId();
        if (botId == mCurrentBotResInfos.botId)
        {
            SetGoState(m_activedFlag.gameObject);
            m_bg2.color = Color.white;
            return;
        }

        m_ProgressBar.gameObject.SetActive(false);
        m_DownloadBtn.gameObject.SetActive(true);
        mScrollView.enabled = true;
        mScrollView.GetComponent<CenterOnChild>().enabled = true;
    }

    /// <summary>
    /// Starts a screen capture that fills the EffectOri image; the download button calls it before
    /// loading a scene.
    /// </summary>
    public void OnClickTest()
    {
        StartCoroutine(MakeBlurUITexture());
    }

    /// <summary>
    /// Waits for the end of the frame so the capture contains the fully rendered frame. It expects
    /// an object tagged UIEffect with a child named EffectOri that holds a RawImage.
    /// </summary>
    IEnumerator MakeBlurUITexture()
    {
        yield return new WaitForEndOfFrame();

        // 截屏
        RenderTexture capTex = GraphicUtilities.CaptureScreenTexture();

        GameObject effect = GameObject.FindWithTag("UIEffect");

        // tex change
        effect.transform.Find("EffectOri").GetComponent<RawImage>().texture = GraphicUtilities.ConvertToTexture2D(capTex);
    }

    private void LoadLocalTexture(string path, Action<Texture2D> callBack)
    {
        StartCoroutine(LoadLocal(path, callBack));
    }


    /// <summary>
    /// Loads a texture from Resources under LOCAL_UI_ASSETS_PATH. The callback receives null if the
    /// asset is missing or is not a Texture2D.
    /// </summary>
    IEnumerator LoadLocal(string path, Action<Texture2D> callBack)
    {
        ResourceRequest rr = Resources.LoadAsync<Texture2D>(UniConfig.LOCAL_UI_ASSETS_PATH + path);
        yield return rr;
        if (rr != null && rr.isDone)
        {
            LogUtils.d("kpm Unity--->CharacterItem  load local texture finish!!");
            if (callBack != null)
            {
                callBack(rr.asset as Texture2D);
            }
        }
        rr = null;
    }

    private void LoadTexture(string url, Action<Texture2D> callBack)
    {
        StartCoroutine(Load(url, callBack));
    }

    IEnumerator Load(string url, Action<Texture2D> callBack)
    {
        WWW loader = new WWW(url);
        yield return loader;
        if (loader != null && string.IsNullOrEmpty(loader.error))
        {
            LogUtils.d("kpm Unity--->CharacterItem  load finish!!");
            if (callBack != null)
            {
                callBack(loader.texture);
            }
        }

        if (loader != null && !string.IsNullOrEmpty(loader.error))
        {
            LogUtils.d(TAG + loader.error);
        }
            

        loader.Dispose();
        loader = null;
    }

    /// <summary>
    /// Reports the last three characters of the botId, so the id needs at least three digits; for
    /// example, 100234 reports "234". UniConfig.LAST_PAGE is read at call time, and the callers set
    /// it to "301600" only after reporting.
    /// </summary>
    private void ReportClick(string status, int actionType = 200)
    {
        string botIden = mCurrentBotResInfos.botId.ToString();
        string bot = botIden.Substring(botIden.Length - 3);
        PelneTroBridge.GetInstance().reportAction(UniConfig.LAST_PAGE, "301600", string.Empty, "01", bot, status, actionType, string.Empty);
    }

    /// <summary>
    /// Shows the given object and hides the other entries of m_uiGoList; an object outside the list
    /// hides all five.
    /// </summary>
    void SetGoState(GameObject go)
    {
        for(int i = 0; i< m_uiGoList.Count; ++i)
        {
            if(m_uiGoList[i] == go)
            {
                m_uiGoList[i].SetActive(true);
            }
            else
            {
                m_uiGoList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Binds the card to a bot. It loads the background texture named card plus the botId, reports
    /// an exposure with action type 100, then picks the card state. Bots with no resources show
    /// not-open in gray, bots not owned show bind, and owned bots get a download size computed from
    /// the zip cache and MD5 metadata.
    /// </summary>
    public void InitItem(BotResInfos bot, string botPicPath)
    {
        mCurrentBotResInfos = bot;
        LoadLocalTexture("card" + mCurrentBotResInfos.botId, (tex) =>
        {
            m_bg2.texture = tex;
        });
        ReportClick(string.Empty, 100);

        LogUtils.d("kpm Unity--->CharacterItem mCurrentBotResInfos-->" + mCurrentBotResInfos);
        var curId = UInfoUtils.GetBotId();
        LogUtils.d(TAG, "curId==>" + curId);

        if (mCurrentBotResInfos.infos.Count == 0)
        {
            SetGoState(m_notOpenFlag.gameObject);
            m_bg2.color = mGrayMask;
            m_bg2.material = null;
            return;
        }

        if (!UInfoUtils.IsMyRobots(mCurrentBotResInfos.botId))
        {
            SetGoState(m_BindBtn.gameObject);
            return;
        }

        // Only the bind button is hidden here; the other widgets keep their current visibility
        // until a later SetGoState.
        m_BindBtn.gameObject.SetActive(false);

        BotResInfos resInfosLocal = BotResourceInfoCacheUtil.GetInstance().GetResInfos(mCurrentBotResInfos.botId, mCurrentBotResInfos.botConf.botAvaCfgVersion);
        var curAvaInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(mCurrentBotResInfos.botId, UInfoUtils.GetUid(), mCurrentBotResInfos.avcVersion);
        // Sizes are added to the field's current value, which starts at 0 for a new card.
        foreach (var item in mCurrentBotResInfos.infos)
        {
            ResInfo resInfo = item.Value;

            if (!CheckFileIsExist(resInfo))
            {
                mNeedToDownloadSize++;  //  不加这个1来判断的话会出现当前资源文件不存在，
                                        //  但刚巧比其它本地文件的md5和当前资源md5一致导致计算出来的mNeedToDownloadSize等于0,
                                        // 然后直接进去了。所以为了稳妥起见进行这个处理
                mNeedToDownloadSize += resInfo.zipFileSize - GetExistFileSize(resInfo);
                continue;
            }
            else
            {
                //item.Key==>type
                if (resInfosLocal.infos.TryGetValue(resInfo.resType, out ResInfo resInfoLocal))
                {
                    // An existing file whose cached MD5 matches counts as up to date. A different
                    // MD5 adds the whole zip size, since the file on disk no longer matches.
                    if (string.Equals(resInfoLocal.zipFileMD5, resInfo.zipFileMD5))
                    {
                        continue;
                    }
                    else
                    {
                        mNeedToDownloadSize += resInfo.zipFileSize;
                    }
                }
                else
                {
                    // With no cached entry for this type, the existing file cannot be checked, so
                    // its full size is counted.
                    mNeedToDownloadSize += resInfo.zipFileSize;
                    continue;
                }
            }
        }

        if (mNeedToDownloadSize <= 0f && curAvaInfo.avatarSuitInfos.Count == 0)
        {//缓存中avatarInfo.avatarSuitInfos.Count == 0 表示数据还未发送到unity
            mNeedToDownloadSize = 1f;
        }

        // Saved after the loop so the comparison used the previously cached metadata.
        BotResourceInfoCacheUtil.GetInstance().SaveResInfos(mCurrentBotResInfos);
        if (mNeedToDownloadSize > 0f)
        {
            // The log shows kilobytes with one decimal; for example, 1,500,001 bytes logs
            // 1500.0KB.
            LogUtils.d(TAG, "--download size-->" + (mNeedToDownloadSize * 0.001f).ToString("f1") + "KB)");

            m_BtnText.text = "下载(" + Mathf.CeilToInt(mNeedToDownloadSize * 0.001f * 0.001f) + "MB)";
            m_DownloadBtn.GetComponent<Image>().material = null;
        }
        else
        {
            m_BtnText.text = "激活";
            m_DownloadBtn.GetComponent<Image>().material = m_flareEffect;
            if (curId == mCurrentBotResInfos.botId)
            {

                SetGoState(m_activedFlag.gameObject);

                m_bg2.color = Color.white;
            }
        }
    }

    /// <summary>
    /// Checks for the finished zip in ANDROID_ZIP_PATH, named by the text after the last '/' of
    /// resUrl; a URL ending in /bot/res.zip checks res.zip. A URL with no '/' uses the whole URL as
    /// the file name.
    /// </summary>
    bool CheckFileIsExist(ResInfo resInfo)
    {
        
        var cacheFileName = resInfo.resUrl.Substring(resInfo.resUrl.LastIndexOf('/') + 1);
        var path = UniConfig.ANDROID_ZIP_PATH;

        // Backslashes are converted so the joined path uses '/' throughout.
        path = path.Replace('\\', '/');
        path = path + "/" + cacheFileName;

        if (File.Exists(path))
        {
            LogUtils.d(TAG + path + " 文件已存在！！");
            return true;
        }
        else
        {
            LogUtils.d(TAG + path + " 文件不存在！！");
            return false;
        }
    }

    /// <summary>
    /// Returns the byte length of the partial download (the zip name plus .temp), or 0 when it does
    /// not exist; InitItem and OnUpdateBotId subtract it from zipFileSize.
    /// </summary>
    float GetExistFileSize(ResInfo resInfo)
    {
        float fileSize = 0;
        var cacheFileName = resInfo.resUrl.Substring(resInfo.resUrl.LastIndexOf('/') + 1) + ".temp";
        var path = UniConfig.ANDROID_ZIP_PATH;

        path = path.Replace('\\', '/');
        path = path + "/" + cacheFileName;

        if (File.Exists(path))
        {
            LogUtils.d(TAG, "temp file exists-->" + path);
            FileInfo fileInfo = new FileInfo(path);
            fileSize = fileInfo.Length;
        }
        return fileSize;
    }

    /// <summary>
    /// Passes the play state to the MoveXYEffect on the background.
    /// </summary>
    public void SetImageAnimation(bool isPlay)
    {
        m_bg2.GetComponent<MoveXYEffect>().SetPlayEffect(isPlay);
    }

    /// <summary>
    /// Expects args[0] to be an AsyncOperation and args[1] a boxed int; any other boxed type makes
    /// the cast throw InvalidCastException.
    /// </summary>
    void OnSceneComplete(object[] args)
    {
        mAo = args[0] as AsyncOperation;
        int sceneId = (int)args[1];
        LogUtils.d(TAG + this.gameObject.name + "---OnSceneComplete-->" + (mAo == null));
    }

    /// <summary>
    /// Handles the whole-bot completion event for this card only. It marks the download finished,
    /// switches the button to activate, hides the progress bar and re-enables scrolling.
    /// </summary>
    void OnBotResInfosComplete(BotResInfos botRes)
    {
        if (mCurrentBotResInfos == null)
            return;
        if (botRes.botId != mCurrentBotResInfos.botId)
            return;

        isDownloadFinished = true;
        m_BtnText.text = "激活";
        m_DownloadBtn.GetComponent<Image>().material = m_flareEffect;
        mScrollView.enabled = true;
        mScrollView.GetComponent<CenterOnChild>().enabled = true;
        m_ProgressBar.gameObject.SetActive(false);
        m_DownloadBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the progress bar on the first progress event for this bot. The value only rises: after
    /// 0.6, a later 0.4 leaves the bar at 0.6 until OnResInfoComplete resets it.
    /// </summary>
    void OnResInfoProgress(ResInfo resInfo, float progress)
    {
        if (mCurrentBotResInfos == null)
            return;
        if (mCurrentBotResInfos != null && mCurrentBotResInfos.botId != resInfo.botId)
            return;
        if (!m_ProgressBar.gameObject.activeSelf)
        {
            m_ProgressBar.gameObject.SetActive(true);
            m_DownloadBtn.gameObject.SetActive(false);
        }

        LogUtils.d(TAG, "progress--->" + progress + ", " + m_progressValue + ", " + resInfo.resUrl);
        if (m_progressValue <= progress)
        {
            m_progressValue = progress;
        }

        m_ProgressBar.value = m_progressValue;
        m_ProgressBarTxt.text = "正在下载...";
    }

    /// <summary>
    /// Handles one finished zip for this bot. It records the path and state in the resource cache,
    /// unpacks synchronously into the bot's versioned resource folder, then runs the parser
    /// registered for the resource type. Type 3 returns before unpacking, and exceptions are
    /// logged.
    /// </summary>
    void OnResInfoComplete(ResInfo resInfo, string path)
    {
        if (mCurrentBotResInfos == null)
            return;
        if (mCurrentBotResInfos != null && mCurrentBotResInfos.botId != resInfo.botId)
            return;

        m_progressValue = 0f;

        if (resInfo.resType == 3)
        {
            LogUtils.d(TAG, "ui的zip包有问题，不解压");
            return;
        }

        try
        {
            // State 0 is saved before unpacking, so if unpacking fails or throws, the cache keeps
            // state 0.
            resInfo.resLocalState = 0; // 解压中
            resInfo.zipFilePath = path;
            LogUtils.d("kpm Unity--->CharacterItem LoadingTask resInfo.zipFilePath2: " + resInfo.zipFilePath);    
            // Update resinfo local info
            BotResourceInfoCacheUtil.GetInstance().SaveResInfo(resInfo);
            // unzip srting value
            var dirName = ResourceUtils.GetResPathStr(resInfo.botId, resInfo.avcVersion);

            var res4 = ZipUtils.DecompressSync(resInfo.zipFilePath, dirName);

            if (res4)
            {
                resInfo.filePath = dirName;
                // State 1 is set and saved only after a successful unzip; the type parser then
                // reads the config from the unpacked folder.
                resInfo.resLocalState = 1; // 解压成功
                BotResourceInfoCacheUtil.GetInstance().SaveResInfo(resInfo);
                LogUtils.d("kpm Unity--->CharacterItem --info.Key(RegisteCompleteBack)-->" + resInfo.resType);
                // The numeric resType is cast to the enum; types with no parser are unpacked but
                // not parsed.
                UniAvataResourceType uAvaType = (UniAvataResourceType)resInfo.resType;
                if (compleDelegatePer.ContainsKey(uAvaType))
                {
                    int ret = compleDelegatePer[uAvaType](resInfo.botId, resInfo);
                    // A parser failure is only logged, and the resource stays at state 1.
                    if (ret != 0)
                    {
                        LogUtils.e("kpm Unity--->CharacterItem 解压失败res != 0");
                    }
                }
            }
            else
            {
                LogUtils.d(TAG + resInfo.resType + "类型资源解压失败");
            }
        }
        catch (System.Exception ex)
        {
            LogUtils.e("kpm Unity--->CharacterItem  error msg==>" + ex.Message);
        }
    }

    /// <summary>
    /// A click on the card starts the scene only while the card is in activated state.
    /// </summary>
    public void OnClickBg()
    {
        if (m_activedFlag.gameObject.activeSelf)
        {
            LogUtils.d(TAG, "On click bg");
            GoToScene();
        }
    }

    /// <summary>
    /// Stops with a toast when there is no network or when IS_OPEN_CHARACTER is false. Scrolling
    /// and centering are turned off here, and only Start, OnStopDonload and OnBotResInfosComplete
    /// turn them back on.
    /// </summary>
    void GoToScene()
    {
        if (!UniNetWork.NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        if (!UniConfig.IS_OPEN_CHARACTER)
        {
            PelneTroBridge.GetInstance().showToastLong("当前功能未开放！");
            return;
        }

        mScrollView.enabled = false;
        mScrollView.GetComponent<CenterOnChild>().enabled = false;
        UniConfig.GO_TO_CHARACTER_PANEL = false;

        // Reported before LAST_PAGE changes, so the report carries the previous page.
        ReportClick("04", 200);
        UniConfig.LAST_PAGE = "301600";
        UASceneManager.self.LoadSceneDirectly2(mCurrentBotResInfos);
    }

    /// <summary>
    /// Sets NEED_TO_SEND_REQ before opening the bind screen.
    /// </summary>
    public void OnBind()
    {
        UniConfig.NEED_TO_SEND_REQ = true;
        ReportClick("01", 200);
        PelneTroBridge.GetInstance().jumpToBindActvity();
    }

    /// <summary>
    /// Checks the network, the feature flag and that a bot is bound, then turns scrolling off. With
    /// nothing to download, or after OnBotResInfosComplete, it captures the screen and loads the
    /// scene. Otherwise it starts the download, leaving scrolling off until a completion or stop
    /// event restores it.
    /// </summary>
    public void OnClickDownloadBtn()
    {

        if (!UniNetWork.NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        if (!UniConfig.IS_OPEN_CHARACTER)
        {
            PelneTroBridge.GetInstance().showToastLong("当前功能未开放！");
            return;
        }

        if (mCurrentBotResInfos == null)
        {
            LogUtils.d("kpm Unity--->CharacterItem OnClickDownloadBtn-->mCurrentBotResInfos == null");
            return;
        }
        mScrollView.enabled = false;
        mScrollView.GetComponent<CenterOnChild>().enabled = false;


        if (mNeedToDownloadSize <= 0f)
        {
            OnClickTest();
            mScrollView.enabled = false;
            ReportClick("03", 200);
            UniConfig.LAST_PAGE = "301600";
            UASceneManager.self.LoadSceneDirectly2(mCurrentBotResInfos);
            return;
        }

        if (!isDownloadFinished)
        {
            ReportClick("02", 200);

            Singleton<BotResDownloadManager>.Instance.StartDownload(mCurrentBotResInfos, false);

        }
        else
        {
            OnClickTest();
            mScrollView.enabled = false;
            ReportClick("03", 200);
            UniConfig.LAST_PAGE = "301600";
            UASceneManager.self.LoadSceneDirectly2(mCurrentBotResInfos);
        }
    }
}
