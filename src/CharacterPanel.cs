/*
 * Drives the robot-selection screen. On enable it reads the robot card list as JSON from the
 * native bridge and sends one resource request for those robots. In the network callback it turns
 * each returned config into a BotResInfos holding one ResInfo per file. The callback then either
 * loads the active robot's scene at once, when that robot is owned and nothing needs downloading,
 * or builds one CharacterItem per robot and centers the chosen one. Network callbacks push UI work
 * through Loom.QueueOnMainThread. OnClear undoes the per-session state and runs on disable,
 * destroy, pause and each restart, so lists and the center_object listener do not pile up.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using jce;
using UniNetWork;

using UnityEngine;
using UnityEngine.UI;

public class CharacterPanel : MonoBehaviour, INetWorkCallback
{
    private const string TAG = "xmk Unity----->CharacterPanel ";

    /// <summary>
    /// One entry per robot config returned by the server; filled in OnSucceed and emptied in
    /// OnClear.
    /// </summary>
    private List<BotResInfos> mBotResInfos;

    private Transform m_Parent;
    /// <summary>
    /// Item objects created by LoadCharacterItem and named Character_&lt;botId&gt;; OnCenterObject
    /// and GetGameObject find items by that name.
    /// </summary>
    private List<GameObject> mGoList;

    /// <summary>
    /// botId/url pairs parsed from the card JSON, in JSON order; GetBotPicPath takes the first url
    /// found for a botId.
    /// </summary>
    private List<BotSettingInfo> mBotSettingInfoList;

    [SerializeField]
    private Canvas m_Canvas;

    /// <summary>
    /// World z given to every item: the canvas plane distance in ScreenSpaceCamera mode, otherwise
    /// left at 0.
    /// </summary>
    private float mZAxis;

    [SerializeField]
    private GameObject m_scrollView;

    /// <summary>
    /// botId to url; each fetch overwrites entries per botId, and OnClear does not empty it.
    /// </summary>
    private Dictionary<int, string> mIdUrlDic;

    [SerializeField]
    private GameObject mDeleteGo;

    [SerializeField]
    private Button m_networkBtn;

    /// <summary>
    /// Total computed in OnSucceed for the active robot; any value above 0 keeps the user on this
    /// panel instead of entering the scene.
    /// </summary>
    private float mNeedToDownloadSize = 0;
    [SerializeField]
    private Button m_closeBtn;
    [SerializeField]
    private Button m_goToSceneBtn;

    [SerializeField]
    private GameObject m_title;

    /// <summary>
    /// Runs once. It creates the collections, fixes mZAxis, hides the loading effect and mask, and
    /// subscribes to on_start_unity_by_click for the object's whole lifetime; OnDestroy removes
    /// that listener.
    /// </summary>
    void Awake()
    {
        // 首先确保场景已初始化, 防止闪退
        if (!UASceneManager.HasInit)
        {
            UASceneManager.self.init();
            LogUtils.d(TAG, "init UASceneManager in CharacterPanel");
        }


        LogUtils.d(TAG, "=======Awake====>>>>>>>");
        m_Parent = transform;
        mBotResInfos = new List<BotResInfos>();
        mGoList = new List<GameObject>();
        mBotSettingInfoList = new List<BotSettingInfo>();
        mIdUrlDic = new Dictionary<int, string>();

        if (m_Canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            mZAxis = m_Canvas.planeDistance;
        }
        GameObject.Find("LoadingEffect").GetComponent<Image>().enabled = false;
        GameObject.Find("LoadingMask").GetComponent<EmptyMaskRaycast>().enabled = false;

        EventDispatcher.Instance.AddListener("on_start_unity_by_click", OnStartUnityByClick);
    }

    /// <summary>
    /// Reports an action on page 301600 with UniConfig.LAST_PAGE. LoadCharacterItem uses the
    /// defaults; the back and scene buttons pass slot and status 02/02 and 02/01 with action type
    /// 200.
    /// </summary>
    private void ReportClick(string slot = "-1", string status = "", int actionType = 100)
    {
        PelneTroBridge.GetInstance().reportAction(UniConfig.LAST_PAGE, "301600", string.Empty, slot, string.Empty, status, actionType, string.Empty);
    }

    void OnEnable()
    {
        // With this flag cleared, OnApplicationPause does nothing until other code sets it true
        // again.
        UniConfig.NEED_TO_SEND_REQ = false;
        OnSendRequestAndInitEvent();
    }

    private void OnStartUnityByClick()
    {
        // Clearing first means a restart does not add a second center_object listener or duplicate
        // items.
        LogUtils.d(TAG, "=====OnStartUnityByClick============OnSendRequestAndInitEvent======");
        OnClear();
        OnSendRequestAndInitEvent();
    }

    private void OnSendRequestAndInitEvent()
    {
        LogUtils.d(TAG, "send request and init events");
        // Added before the network check, so the listener is in place even when offline; OnClear
        // removes it.
        EventDispatcher.Instance.AddListener<GameObject>("center_object", OnCenterObject);
        if (!NetworkUtils.IsNetworkReachable())
        {
            // No request is sent here; OnClickNetworkBtn retries the fetch once the network is
            // back.
            m_networkBtn.gameObject.SetActive(true);
            return;
        }
        SendRequestAndGetAllRobotData();
    }

    void OnDisable()
    {
        OnClear();
    }

    /// <summary>
    /// Resets per-session state. It removes the center_object listener, empties the robot lists,
    /// destroys the created items, drops the focused item, and clears downloads and alerts. It may
    /// run again on state that is already empty, since OnDisable and OnDestroy can both call it.
    /// </summary>
    private void OnClear()
    {
        LogUtils.d(TAG, "clear objects and remove events");
        EventDispatcher.Instance.RemoveListener<GameObject>("center_object", OnCenterObject);

        mBotSettingInfoList.Clear();
        mBotResInfos.Clear();

        for (int i = 0; i < mGoList.Count; i++)
        {
            Destroy(mGoList[i]);    // GameObject only
        }

        mGoList.Clear();
        mCurGo = null;

        Singleton<BotResDownloadManager>.Instance.ClearAll();
        UIManager.GetInstance().ClearAlert();
    }

    private void Start()
    {
        // 解决黑屏的问题
        GameObject.Find("LoadingEffect").GetComponent<Image>().enabled = false;
        GameObject.Find("LoadingMask").GetComponent<EmptyMaskRaycast>().enabled = false;
    }

    void OnApplicationFocus(bool focus)
    {
        LogUtils.d(TAG, "OnApplicationFocus->" + focus);
    }

    /// <summary>
    /// Pause clears and resume refetches, but only while NEED_TO_SEND_REQ is true; OnEnable sets it
    /// false.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        LogUtils.d(TAG, "OnApplicationPause->" + pause);

        //手机点击Home键时，直接使用OnApplicationPause（）
        if (!UniConfig.NEED_TO_SEND_REQ)
        {
            return;
        }
        if (pause)
        {
            OnClear();
        }
        else
        {
            OnSendRequestAndInitEvent();
        }
    }

    /// <summary>
    /// Matches by name. For example, centering Character_7 starts that item's animation and stops
    /// it on every other item.
    /// </summary>
    private void OnCenterObject(GameObject centerObject)
    {
        for (int i = 0; i < mGoList.Count; i++)
        {
            CharacterItem item = mGoList[i].GetComponent<CharacterItem>();
            if (string.Equals(mGoList[i].name, centerObject.name))
            {
                item.SetImageAnimation(true);
            }
            else
            {
                item.SetImageAnimation(false);
            }
        }
    }

    /// <summary>
    /// Reads the card JSON synchronously from the native bridge. An empty string only toasts and a
    /// non-object JSON only logs; in both cases no request goes out. An isOpen of 1 opens the
    /// feature, any other integer closes it, and an unparsable value leaves it unchanged. Each
    /// botlist entry must hold botId (parsed as an int) and url. The resulting list is sent as one
    /// request with this panel as the callback, answered in OnSucceed or OnFailed.
    /// </summary>
    private void SendRequestAndGetAllRobotData()
    {
        LogUtils.d(TAG, "===SendRequestAndGetAllRobotData===");
        string str = PelneTroBridge.GetInstance().GetRobotCardsInfo();
        if (string.IsNullOrEmpty(str))
        {
            PelneTroBridge.GetInstance().showToastLong("GetSetting--->GetRobotCardsInfo返回是空的");
            return;
        }
        LogUtils.d(TAG + str);
        var dict = MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;
        if (dict == null)
        {
            LogUtils.e(TAG, "云端配置为空！！！");
            return;
        }
        if (dict["isOpen"] != null)
        {
            int isOpen0;
            if (int.TryParse(dict["isOpen"].ToString(), out isOpen0))
            {
                UniConfig.IS_OPEN_CHARACTER = isOpen0 == 1 ? true : false;
            }
        }

        List<object> botlist = dict["botlist"] as List<object>;
        if (dict["botlist"] == null)
        {
            LogUtils.e(TAG, "NBSetting上面配置有问题！！！");
            return;
        }

        for (int i = 0; i < botlist.Count; i++)
        {
            Dictionary<string, object> subDict = botlist[i] as Dictionary<string, object>;
            BotSettingInfo botSettingInfo = new BotSettingInfo()
            {
                botId = int.Parse(subDict["botId"].ToString()),
                url = subDict["url"].ToString(),
            };

            mBotSettingInfoList.Add(botSettingInfo);
            mIdUrlDic[botSettingInfo.botId] = botSettingInfo.url;
        }

        GetUniAvataResourceEngine.GetSingleIntance().sendRequest(this, mBotSettingInfoList);
    }

    /// <summary>
    /// Retries only the fetch; the center_object listener was already added when the screen was
    /// enabled.
    /// </summary>
    public void OnClickNetworkBtn()
    {
        if (!NetworkUtils.IsNetworkReachable())
        {
            return;
        }
        SendRequestAndGetAllRobotData();
    }

    /// <summary>
    /// Closes the outer frame. When the user owns an active robot it first clears
    /// GO_TO_CHARACTER_PANEL, which makes the next OnSucceed try to enter the scene directly.
    /// </summary>
    public void OnClickBackBtn()
    {
        LogUtils.d(TAG, "====OnClickBackBtn====");
        ReportClick("02", "02", 200);
        int botId = UInfoUtils.GetBotId();
        if (botId > 0 && UInfoUtils.IsMyRobots(botId))
        {
            UniConfig.GO_TO_CHARACTER_PANEL = false;
        }
        BridgeUtils.CloseOutterMainFrame();
    }

    /// <summary>
    /// The checks run in order: network, feature switch, then downloads; the click is reported only
    /// after all three pass. Without an owned active robot the user is sent back as if the back
    /// button had been pressed.
    /// </summary>
    public void OnClickSceneBtn()
    {
        if (!NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        if (!UniConfig.IS_OPEN_CHARACTER)
        {
            PelneTroBridge.GetInstance().showToastLong("当前功能未开放！");
            return;
        }
        // 正在下载时 不允许用户点击进入场景
        if (!Singleton<BotResDownloadManager>.Instance.IsAllTaskCompleted())
        {
            return;
        }

        ReportClick("02", "01", 200);
        int botId = UInfoUtils.GetBotId();
        if (botId > 0 && UInfoUtils.IsMyRobots(botId))
        {
            LogUtils.d(TAG, "-----------Go to Scene-----------");
            // bri is null when mBotResInfos holds no entry for this botId.
            BotResInfos bri = this.GetMyActivedRobot(botId);

            // The flag changes and the scene load run through Loom's main-thread queue.
            Loom.QueueOnMainThread(() =>
            {
                UniConfig.LAST_PAGE = "301600";
                UniConfig.GO_TO_CHARACTER_PANEL = false;
                UASceneManager.self.LoadSceneDirectly2(bri);
            });
            
        }
        else
        {
            PelneTroBridge.GetInstance().showToastLong("当前无激活的机器人");
            OnClickBackBtn();
        }
    }

    void OnDestroy()
    {
        // Removes the lifetime listener added in Awake and clears the session state once more.
        LogUtils.d(TAG, "===OnDestroy==");
        EventDispatcher.Instance.RemoveListener("on_start_unity_by_click", OnStartUnityByClick);
        OnClear();
    }

    /// <summary>
    /// Runs on the main thread, queued through Loom from OnSucceed. It removes mDeleteGo, then
    /// creates one item per BotResInfos in server order, at the panel's origin with z = mZAxis.
    /// Each item gets its picture url from GetBotPicPath, which is empty if the botId was not in
    /// the card list.
    /// </summary>
    private void LoadCharacterItem()
    {
        ReportClick();
        m_title.SetActive(true);
        Destroy(mDeleteGo);

        for (int i = 0; i < mBotResInfos.Count; i++)
        {
            GameObject resObj = (GameObject)ResourceUtils.loadResouceLocal("CharacterItem", string.Empty, "GameObject");
            resObj.name = "Character_" + mBotResInfos[i].botId;
            LogUtils.d(TAG + resObj.name);
            resObj.transform.SetParent(m_Parent);
            resObj.transform.position = new Vector3(0f, 0f, mZAxis);
            resObj.transform.rotation = Quaternion.identity;
            resObj.transform.localScale = Vector3.one;
            resObj.SetActive(true);
            CharacterItem cItem = resObj.GetComponent<CharacterItem>();
            cItem.SetImageAnimation(false);
            mGoList.Add(resObj);
            if (cItem == null)
            {
                LogUtils.e("xmk Unity----->CharacterPanel CharacterItem is null");
            }
            else
            {
                cItem.InitItem(mBotResInfos[i], GetBotPicPath(mBotResInfos[i].botId));
            }
        }
        // The last chosen robot gets the focus if it is still owned and listed; otherwise the
        // first item does, if there is one.
        int curBotId = AvatarInfoCacheUtils.GetInstance().GetCurBotId(UInfoUtils.GetUid());

        if (curBotId > 0 && UInfoUtils.IsMyRobots(curBotId))
        {
            mCurGo = GetGameObject(curBotId);
        }
        else
        {
            if (mGoList.Count == 0)
            {
                return;
            }
            mCurGo = mGoList[0];    //  默认第一个
        }
        // GetGameObject returns null when the saved robot has no item; in that case nothing is
        // centered.
        if (mCurGo == null)
        {
            return;
        }

        StartCoroutine(SetCenter());
    }

    /// <summary>
    /// Item to center on; set by LoadCharacterItem and cleared by OnClear.
    /// </summary>
    GameObject mCurGo;
    /// <summary>
    /// Waits for the end of the frame, so the newly added items have gone through a frame before
    /// CenterOnChild scrolls to mCurGo.
    /// </summary>
    IEnumerator SetCenter()
    {
        yield return new WaitForEndOfFrame();
        m_scrollView.GetComponent<CenterOnChild>().CenterOnItem(mCurGo.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Linear search by the Character_&lt;botId&gt; name; logs and returns null when no item
    /// matches.
    /// </summary>
    private GameObject GetGameObject(int pBotId)
    {
        for (int i = 0; i < mGoList.Count; i++)
        {
            if (string.Equals(mGoList[i].name, "Character_" + pBotId))
            {
                return mGoList[i];
            }
        }
        LogUtils.e(TAG, " cannot find Character_" + pBotId);
        return null;
    }

    /// <summary>
    /// Returns the first url listed for botId in the card list, or an empty string.
    /// </summary>
    private string GetBotPicPath(int botId)
    {
        for (int i = 0; i < mBotSettingInfoList.Count; i++)
        {
            if (mBotSettingInfoList[i].botId == botId)
            {
                return mBotSettingInfoList[i].url;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back key, enters the scene when the scene
    /// button is visible and all downloads are done. It is ignored while downloads run, and acts as
    /// the back button when the scene button is hidden.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LogUtils.d(TAG, " click physics back btn.");
            if (m_goToSceneBtn.gameObject.activeSelf)
            {
                if (Singleton<BotResDownloadManager>.Instance.IsAllTaskCompleted())
                {
                    OnClickSceneBtn();
                }
            }
            else
            {
                OnClickBackBtn();
            }
        }
    }

    /// <summary>
    /// Network callback; UI changes are queued to the main thread with Loom. A nonzero ret is only
    /// logged, and the config list is still processed. With the feature closed, the items show with
    /// only the close button. With GO_TO_CHARACTER_PANEL false and an owned active robot whose
    /// files are all present and current, the scene loads directly, unless that robot has no saved
    /// avatar suits. Every other path past the response check ends in LoadCharacterItem.
    /// </summary>
    public void OnSucceed(int seq, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response)
    {
        Loom.QueueOnMainThread(() =>
        {
            // Hidden whether the fetch succeeds or fails, since a response has arrived.
            m_networkBtn.gameObject.SetActive(false);
        });
        LogUtils.d(TAG, "GetUniAvataResourceEngine request has been Succeed~");

        if (response == null || !(response is UniAvataResourceResponse))
        {
            LogUtils.d(TAG, "response is null or response is not UniAvatarResourceResponse " + (response == null));
            PelneTroBridge.GetInstance().showToastLong("服务器返回错误！");
            return;
        }

        UniAvataResourceResponse result = (UniAvataResourceResponse)response;
        if (result.ret != 0)
        {
            LogUtils.e(TAG, "UniAvataResourceResponse返回不成功！！！");
        }
        List<UniAvataResourceCfg> cfgList = result.cfgList;

        for (int i = 0; i < cfgList.Count; i++)
        {
            var tmpInfo = cfgList[i];
            // One BotResInfos per config; its infos map is keyed by resource type, with one
            // ResInfo per file.
            BotResInfos result1 = new BotResInfos();
            result1.botId = tmpInfo.botId;
            result1.avcVersion = tmpInfo.botConf.botAvaCfgVersion;
            result1.maxCount = tmpInfo.botConf.priorityMax;
            result1.botConf = tmpInfo.botConf;
            LogUtils.d(TAG, "config json-->" + result1.botConf.speechActionCfgJsonStr);

            foreach (var item in tmpInfo.fileInfo)
            {
                ResInfo resInfo = new ResInfo();
                resInfo.avcVersion = result1.avcVersion;
                resInfo.botId = tmpInfo.botId;
                resInfo.resType = item.type;
                resInfo.resUrl = item.url;
                resInfo.zipFileMD5 = item.digest;
                resInfo.zipFileSize = item.size;
                resInfo.resVersion = item.resourceVersion;
                LogUtils.d(TAG, resInfo);
                result1.infos.Add(item.type, resInfo);  // ResInfo 放到字典里 按照ResType （ubi avatar等等）
            }

            mBotResInfos.Add(result1);
        }
        if (!UniConfig.IS_OPEN_CHARACTER)
        {

            Loom.QueueOnMainThread(() =>
            {
                m_goToSceneBtn.gameObject.SetActive(false);
                m_closeBtn.gameObject.SetActive(true);
                LoadCharacterItem();
            });
            return;
        }
        if (!UniConfig.GO_TO_CHARACTER_PANEL)
        {
            int botId = UInfoUtils.GetBotId();
            if (botId > 0 && UInfoUtils.IsMyRobots(botId))
            {
                LogUtils.d(TAG, "-----------Go to Scene-----------");
                BotResInfos bri = this.GetMyActivedRobot(botId);
                if (bri == null)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        LoadCharacterItem();
                    });
                    return;
                }
                // Reset because the total lives in a field that persists across fetches.
                mNeedToDownloadSize = 0;

                // Cached record for this robot and config version, used only to compare the MD5s
                // of zips already on disk.
                BotResInfos curBotResInfo = BotResourceInfoCacheUtil.GetInstance().GetResInfos(bri.botId, bri.botConf.botAvaCfgVersion);

                // Counted per file. A missing zip adds 1 plus its size minus any partial .temp
                // bytes; for example, size 1000 with 400 bytes on disk adds 601. A present zip
                // adds its full size when the cached entry lacks that type or its MD5 differs, and
                // nothing when the MD5s match.
                foreach (var kv in bri.infos)
                {
                    ResInfo remoteResInfo = kv.Value;
                    if (!CheckFileIsExist(remoteResInfo))
                    {
                        // The extra 1 keeps the total positive even when a .temp file already
                        // holds the full size.
                        mNeedToDownloadSize++;
                        mNeedToDownloadSize += remoteResInfo.zipFileSize - GetExistFileSize(remoteResInfo);
                    }
                    else
                    {
                        ResInfo localResInfo;
                        bool bRes = curBotResInfo.infos.TryGetValue(remoteResInfo.resType, out localResInfo);
                        if (bRes)
                        {
                            if (string.Equals(localResInfo.zipFileMD5, remoteResInfo.zipFileMD5))
                            {
                                continue;
                            }
                            mNeedToDownloadSize += remoteResInfo.zipFileSize;
                        }
                        else
                        {
                            mNeedToDownloadSize += remoteResInfo.zipFileSize;
                        }
                    }
                }

                //  如果有需要下载的任务 则进角色选择界面
                if (mNeedToDownloadSize <= 0)
                {
                    //  否则 先进游戏 再异步下载资源
                    AvatarInfo awi = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(bri.botId, UInfoUtils.GetUid(), bri.avcVersion);
                    // A robot with no saved avatar suits is not entered: the current bot is reset
                    // to -1 and the panel shows with the close button.
                    if (awi.avatarSuitInfos.Count == 0)
                    {
                        AvatarInfoCacheUtils.GetInstance().SetCurBotId(UInfoUtils.GetUid(), -1);
                        Loom.QueueOnMainThread(() =>
                        {
                            GameObject.Find("LoadingEffect").GetComponent<Image>().enabled = false;
                            GameObject.Find("LoadingMask").GetComponent<EmptyMaskRaycast>().enabled = false;
                            UniConfig.LAST_PAGE = "300101";
                            LoadCharacterItem();
                            m_goToSceneBtn.gameObject.SetActive(false);
                            m_closeBtn.gameObject.SetActive(true);
                        });
                        return;
                    }
                    // Every file is on disk and up to date, so the scene loads directly and no
                    // items are built.
                    Loom.QueueOnMainThread(() =>
                    {
                        UniConfig.LAST_PAGE = "300101";
                        m_goToSceneBtn.gameObject.SetActive(true);
                        m_closeBtn.gameObject.SetActive(false);

                        UASceneManager.self.LoadSceneDirectly2(bri);
                    });
                    return;
                }
            }
            else
            {
                // No owned active robot: the saved current bot is reset to -1, so
                // LoadCharacterItem focuses the first item.
                AvatarInfoCacheUtils.GetInstance().SetCurBotId(UInfoUtils.GetUid(), -1);
                Loom.QueueOnMainThread(() =>
                {
                    UniConfig.LAST_PAGE = "300101";
                    m_goToSceneBtn.gameObject.SetActive(false);
                    m_closeBtn.gameObject.SetActive(true);
                });
            }
        }
        else
        {
            // Entered with GO_TO_CHARACTER_PANEL set, the panel always shows, with the scene
            // button only if an owned active robot exists.
            int botId = UInfoUtils.GetBotId();
            if (botId > 0 && UInfoUtils.IsMyRobots(botId))
            {
                Loom.QueueOnMainThread(() =>
                {
                    UniConfig.LAST_PAGE = "301501";
                    m_goToSceneBtn.gameObject.SetActive(true);
                    m_closeBtn.gameObject.SetActive(false);

                });
            }
            else
            {
                Loom.QueueOnMainThread(() =>
                {
                    UniConfig.LAST_PAGE = "300101";
                    m_goToSceneBtn.gameObject.SetActive(false);
                    m_closeBtn.gameObject.SetActive(true);
                });
            }
        }
        // Reached by every branch that did not return, including the case where downloads are
        // still needed.
        Loom.QueueOnMainThread(() =>
        {
            LoadCharacterItem();
        });
    }

    /// <summary>
    /// Looks for the zip named by the url's last path segment under ANDROID_ZIP_PATH, with
    /// backslashes turned into forward slashes; for example, res/x.zip gives x.zip.
    /// </summary>
    private bool CheckFileIsExist(ResInfo resInfo)
    {
        string zipFileName = resInfo.resUrl.Substring(resInfo.resUrl.LastIndexOf('/') + 1);

        string androidPath = UniConfig.ANDROID_ZIP_PATH;
        androidPath = androidPath.Replace('\\', '/');

        string filePath = androidPath + "/" + zipFileName;
        if (File.Exists(filePath))
        {
            LogUtils.d(TAG, filePath + " 文件已存在！！！");
            return true;
        }
        LogUtils.d(TAG, filePath + " 文件不存在！！！");
        return false;
    }

    /// <summary>
    /// Uses the same name plus .temp as a partial download; returns its length in bytes, or 0 when
    /// the file is absent.
    /// </summary>
    private float GetExistFileSize(ResInfo resInfo)
    {
        float fileSize = 0;
        string tempFileName = resInfo.resUrl.Substring(resInfo.resUrl.LastIndexOf('/') + 1) + ".temp";

        string androidPath = UniConfig.ANDROID_ZIP_PATH;
        androidPath = androidPath.Replace('\\', '/');
        string androidTempFilePath = androidPath + "/" + tempFileName;

        if (File.Exists(androidTempFilePath))
        {
            LogUtils.d(TAG, "temp file exists---->" + androidTempFilePath);
            FileInfo fi = new FileInfo(androidTempFilePath);
            fileSize = fi.Length;
        }
        return fileSize;
    }

    /// <summary>
    /// Returns the first entry for botId, or null.
    /// </summary>
    private BotResInfos GetMyActivedRobot(int botId)
    {
        BotResInfos bri = null;
        for (int i = 0; i < mBotResInfos.Count; i++)
        {
            if (mBotResInfos[i].botId == botId)
            {
                bri = mBotResInfos[i];
                break;
            }
        }
        return bri;
    }

    /// <summary>
    /// Failure path: hides the retry button on the main thread and shows the error code; no items
    /// are built.
    /// </summary>
    public void OnFailed(int seq, int errorCode, Wup.Jce.JceStruct request, Wup.Jce.JceStruct response)
    {
        Loom.QueueOnMainThread(() =>
        {
            m_networkBtn.gameObject.SetActive(false);
        });
        PelneTroBridge.GetInstance().showToastLong("服务器返回错误！errorCode = " + errorCode);
        LogUtils.e(TAG, "UniAvataResourceResponse failed, errorCode = " + errorCode);
    }

    /// <summary>
    /// Batch results are not used by this panel.
    /// </summary>
    public void OnSucceed(int seq, List<KeyValuePair<Wup.Jce.JceStruct, Wup.Jce.JceStruct>> response)
    {
    }

    public void OnFailed(int seq, int errorCode, List<KeyValuePair<Wup.Jce.JceStruct, Wup.Jce.JceStruct>> response)
    {
        Loom.QueueOnMainThread(() =>
        {
            m_networkBtn.gameObject.SetActive(false);
        });
        PelneTroBridge.GetInstance().showToastLong("服务器返回错误！errorCode = " + errorCode);
        LogUtils.e(TAG, "UniAvataResourceResponse failed, errorCode = " + errorCode);
    }
}
