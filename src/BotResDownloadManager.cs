/*
 * Queues the resources of one BotResInfos, downloads them one after another through
 * DownloadFileManager2, and reports progress and completion through EventDispatcher events.
 * StartDownload fills mDownloadDic and starts the Download coroutine, which repeats SubDownload
 * until isAllTaskCompleted is set. Each finished request reaches OnComplete, which shrinks the
 * pending lists and queues emptied keys for SubDownload to remove. While work is pending, Update
 * polls IsNetworkReachability every frame. That poll stops and restarts the loop as the connection
 * moves between Wi-Fi, mobile data and none, and it asks before using mobile data unless the
 * caller allowed it. Error events pause or cancel the work, and ClearAll resets every queue and
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.IO;
using UnityEngine.Networking;

/// <summary>
/// Uses StartCoroutine and Unity lifecycle methods, and its collections are created in Awake, so no
/// download call may come before Awake has run.
/// </summary>
public class BotResDownloadManager : Singleton<BotResDownloadManager>
{
    #region M1713中使用到代码归纳：初始化，下载
    private const string TAG = "lzq Unity--->BotResDownloadManager ";
    /// <summary>
    /// True when no queue is being worked, which is also the state before any StartDownload.
    /// </summary>
    public bool IsAllTaskCompleted()
    {
        return isAllTaskCompleted;
    }
    /// <summary>
    /// Polled from Update; returns whether a network is usable and, as a side effect, starts, stops
    /// or restarts the download loop when the connection changes. mWifiFlag records that the loop
    /// has already been started for the present connection, so each case acts only on the first
    /// poll after a change. While isPause is set (alert open or after an error event) it returns
    /// true and does nothing.
    /// </summary>
    public bool IsNetworkReachability()
    {
        if (isPause)
        {
            return true;
        }
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                // Wi-Fi restarts the loop from what is left in the queue and clears m_is4GFirst,
                // so a later switch to mobile data asks again.
                if (!mWifiFlag)
                {
                    m_is4GFirst = false;
                    mWifiFlag = true;
                    StopAllDownload();
                    StopAllCoroutines();
                    #region debug
                    LogUtils.d(TAG, "wifi---" + mDownloadDic.Count + "----" + isAllTaskCompleted);
                    #endregion
                    StartCoroutine(Download());
                }
                return true;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                // Mobile data only acts while mWifiFlag is clear, which happens after a lost
                // connection or when OnNetworkChange reports mobileNetwork; a switch straight from
                // Wi-Fi otherwise keeps the running loop.
                if (!mWifiFlag)
                {
                    StopAllDownload();
                    StopAllCoroutines();
                    // The caller allowed mobile data in StartDownload, so the loop restarts
                    // without asking.
                    if (m_is4GFirst)
                    {
                        isPause = false;
                        mWifiFlag = true;
                        #region debug
                        LogUtils.d(TAG, "4G-first--" + mDownloadDic.Count + "----" + isAllTaskCompleted);
                        #endregion
                        StartCoroutine(Download());
                    }
                    else
                    {
                        // isPause holds off further polls while the alert is open; confirm
                        // restarts the loop, cancel dispatches stop_download and drops all queues
                        // through ClearAll.
                        isPause = true;
                        UIManager.GetInstance().ShowAlert("当前处于2G/3G/4G网络，继续下载会耗费流量，建议连接WiFi后继续下载", (view) =>
                        {
                            isPause = false;
                            mWifiFlag = true;
                            #region debug
                            LogUtils.d(TAG, "4G---" + mDownloadDic.Count + "----" + isAllTaskCompleted);
                            #endregion
                            StartCoroutine(Download());

                        }, delegate (GameObject view)
                        {
                            EventDispatcher.Instance.Dispatch("stop_download");
                            ClearAll();
                            isPause = false;
                        }, null, "确定", "取消");
                    }
                }
                return true;
            case NetworkReachability.NotReachable:
                // Only the first poll after losing the connection stops work; the queues stay in
                // mDownloadDic so a later Wi-Fi or mobile case can resume them.
                if (mWifiFlag)
                {
                    mWifiFlag = false;
                    StopAllDownload();
                    StopAllCoroutines();
                    #region debug
                    LogUtils.d(TAG, "NetworkReachability.NotReachable====!!!" + isAllTaskCompleted);
                    #endregion
                    // OnNetworkError listens for this event while the object is enabled and sets
                    // isPause, so later polls return early until StartDownload or ClearAll resets
                    // it.
                    EventDispatcher.Instance.Dispatch("On_network_error");
                }
                return false;
            default:
                // Any other value stops all work on every poll, with no flag limiting it to the
                // first poll.
                mWifiFlag = false;
                StopAllDownload();
                StopAllCoroutines();
                #region debug
                LogUtils.d(TAG, "NotReachable!!!!");
                #endregion
                return false;
        }
    }
    /// <summary>
    /// Runs SubDownload passes back to back until a pass empties mDownloadDic or something else
    /// sets isAllTaskCompleted.
    /// </summary>
    IEnumerator Download()
    {
        while (!isAllTaskCompleted)
        {
            yield return StartCoroutine(SubDownload());
        }
    }
    IEnumerator SubDownload()
    {
        try
        {
            // Drains keys queued by OnComplete. Removal waits until here because OnComplete runs
            // while mDownloadDic is being enumerated, and removing a key there would break the
            // enumeration. Walking backwards lets RemoveAt shrink the list without skipping
            // entries.
            for (int index = mNeedToRemoveKeys.Count - 1; index >= 0; index--)
            {
                var key = mNeedToRemoveKeys[index];
                mNeedToRemoveKeys.RemoveAt(index);
                if (mDownloadDic.ContainsKey(key))
                {
                    mDownloadDic.Remove(key);
                    #region debug
                    LogUtils.d(TAG, key.botId + " has finished, after remove, count-->" + mDownloadDic.Count);
                    #endregion
                    EventDispatcher.Instance.Dispatch("on_character_complete", key);

                    // The last bot finishing marks the whole job done, which also stops Update's
                    // network polling.
                    if (mDownloadDic.Count == 0)
                    {
                        isAllTaskCompleted = true;
                        StopAllCoroutines();
                        #region debug
                        LogUtils.d(TAG, " all files have downloaded aleady, stop all the coroutines");
                        #endregion
                        EventDispatcher.Instance.Dispatch("on_all_character_complete");
                    }
                }
            }
        }
        catch (Exception e)
        {
            LogUtils.d(TAG, "SubDownload1-->" + e.Message);
        }
        // The enumerator is held across yields, so each yielded request must end before the next
        // resource starts.
        var iter = mDownloadDic.GetEnumerator();
        while (iter.MoveNext())
        {
            var downloadList = iter.Current;
            // Resources are taken from the end of each list towards the start; for infos [a, b,
            // c], c is requested first.
            for (int index = downloadList.Value.Count - 1; index >= 0; index--)
            {
                // OnComplete can remove entries while this pass is suspended at a yield, so an
                // index may now be past the end.
                if (downloadList.Value.Count <= index)
                {
                    #region debug
                    LogUtils.e(TAG, " current index has been deleted..");
                    #endregion
                    continue;
                }

                var resInfo = downloadList.Value[index];
                UnityWebRequest request = null;
                var downloadHandler = DownloadFileManager2.Instance.StartDownload(resInfo, UniConfig.ANDROID_ZIP_PATH, out request);
                // A null handler skips this resource for this pass; it stays queued and is tried
                // again on the next pass.
                if (downloadHandler == null)
                {
                    continue;
                }

                string fullFileName = downloadHandler.DirectoryPath + "/" + downloadHandler.FileName;
                // A file already on disk counts as done at once; break leaves this bot's list,
                // which OnComplete has just shortened, and moves on to the next bot.
                if (File.Exists(fullFileName))
                {
                    #region debug
                    LogUtils.d(TAG, downloadHandler.FileName + " file exists！！");
                    #endregion
                    OnComplete(resInfo, fullFileName);
                    break;
                }

                downloadHandler.RegisteCompleteBack(OnComplete);
                downloadHandler.RegisteProgressBack(
                    (progress) =>
                {
                    // Progress arrives as a fraction: 0.4567 becomes "45.67".
                    mCurrentProgress = (progress * 100).ToString("0.00");
                    EventDispatcher.Instance.Dispatch("on_res_progress", resInfo, progress);
                });
                downloadHandler.RegisteSizeProgressBack(
                    (info, downloadedSize, totalSize) =>
                {
                    EventDispatcher.Instance.Dispatch("on_res_size_progress", info, downloadedSize, totalSize);
                });

                // Waits for this request to end before taking the next index; the registered
                // callbacks report completion, not this line.
                yield return request.SendWebRequest();
            }
        }
    }
    /// <summary>
    /// 下载botResInfos中的所有资源
    /// </summary>
    /// <param name="botResInfos"></param>
    public void StartDownload(BotResInfos botResInfos, bool is4G = false)
    {
        // Stops the requests and the running loop of the previous queue before replacing it.
        StopAllDownload();
        StopAllCoroutines();
        isAllTaskCompleted = true;
        mDownloadDic.Clear();
        // Every info goes into one list keyed by the botResInfos object itself, so mDownloadDic
        // holds at most one bot; with no infos it stays empty.
        foreach (var item in botResInfos.infos)
        {
            #region debug
            LogUtils.d(TAG, item.Value.resUrl);
            #endregion
            if (!mDownloadDic.ContainsKey(botResInfos))
            {
                mDownloadDic[botResInfos] = new List<ResInfo>();
            }
            mDownloadDic[botResInfos].Add(item.Value);
        }
        #region debug
        LogUtils.d(TAG, "StartDownload-->mDownloadDic.Count: " + mDownloadDic.Count);
        #endregion
        // is4G lets a mobile-data connection start the loop without the alert.
        m_is4GFirst = is4G;
        isPause = false;

        // Any running loop was stopped above, so a new loop starts for the new queue.
        if (isAllTaskCompleted)
        {
            isAllTaskCompleted = false;
            // mWifiFlag is not set here, so Update's first poll on a reachable network stops this
            // loop and restarts it.
            StartCoroutine(Download());
        }
    }
    // 停止所有下载，无论有几个下载队列
    /// <summary>
    /// 断开下载状态
    /// </summary>
    private void StopAllDownload()
    {
        #region debug
        LogUtils.d(TAG, "StopAllDownload()--" + mDownloadDic.Count);
        #endregion
        // Stops each queued resource's request but keeps the lists, so a restarted loop resumes
        // what is left.
        foreach (var item in mDownloadDic)
        {
            foreach (var info in item.Value)
            {
                DownloadFileManager2.Instance.StopDownload(info);
            }
        }
    }
    /// <summary>
    /// Completion callback, from a handler or from SubDownload when the file already exists.
    /// Removes resInfo from every list that holds it and queues a list's key once that list is
    /// empty; SubDownload removes those keys later.
    /// </summary>
    private void OnComplete(ResInfo resInfo, string path)
    {
        #region debug
        LogUtils.d(TAG, "finish one: " + resInfo.resUrl);
        #endregion
        EventDispatcher.Instance.Dispatch("on_res_complete", resInfo, path);
        DownloadFileManager2.Instance.StopDownload(resInfo);
        // Resets the progress strings so the next resource starts from zero.
        mCurrentProgress = mLastProgress = "0";
        foreach (var key in mDownloadDic)
        {
            if (mDownloadDic[key.Key].Contains(resInfo))
            {
                var removed = mDownloadDic[key.Key].Remove(resInfo);
                #region debug
                LogUtils.d(TAG, "finished and deleted-->url-->" + resInfo.resUrl + ", Count-->" + mDownloadDic[key.Key].Count);
                #endregion
                if (mDownloadDic[key.Key].Count == 0)
                {
                    mNeedToRemoveKeys.Add(key.Key);
                }
            }
        }
        #region debug
        LogUtils.d(TAG, "mNeedToRemoveKeys.Count-->" + mNeedToRemoveKeys.Count);
        #endregion
    }
    #endregion

    #region mock
    /// <summary>
    /// Builds two test bots with three resources each, keyed in infos by resType; only the first
    /// bot and its list are put into mDownloadDic.
    /// </summary>
    private void InitFakeData()
    {//fake data
        BotResInfos botResInfos = new BotResInfos();
        botResInfos.isLocalCached = false;
        botResInfos.botId = 1001;

        ResInfo res1 = new ResInfo();
        res1.botId = 1001;
        res1.avcVersion = 1;
        res1.resType = 3;
        res1.resUrl = "https://dldir1.qq.com/qqfile/QQforMac/QQ_V6.5.2.dmg";

        ResInfo res2 = new ResInfo();
        res2.botId = 1001;
        res2.avcVersion = 1;
        res2.resType = 2;
        res2.resUrl = "https://dldir1.qq.com/weixin/mac/WeChat_2.3.20.18.dmg";

        ResInfo res3 = new ResInfo();
        res3.botId = 1001;
        res3.avcVersion = 1;
        res3.resType = 1;
        res3.resUrl = "https://dldir1.qq.com/music/clntupate/mac/QQMusicMac_Mgr.dmg";

        var list1 = new List<ResInfo>();
        list1.Add(res1);
        list1.Add(res2);
        list1.Add(res3);
        botResInfos.infos.Add(res1.resType, res1);
        botResInfos.infos.Add(res2.resType, res2);
        botResInfos.infos.Add(res3.resType, res3);

        mDownloadDic.Add(botResInfos, list1);

        BotResInfos botResInfos2 = new BotResInfos();
        botResInfos2.isLocalCached = false;
        botResInfos2.botId = 1002;
        ResInfo res4 = new ResInfo();
        res4.botId = 1002;
        res4.avcVersion = 1;
        res4.resType = 3;
        res4.resUrl = "https://dldir1.qq.com/invc/tt/QQBrowser_for_Mac.dmg";

        ResInfo res5 = new ResInfo();
        res5.botId = 1002;
        res5.avcVersion = 1;
        res5.resType = 2;
        res5.resUrl = "https://dldir1.qq.com/qqtv/mac/channel_txcm/QQLive_channel_TencentComputerManager_1.9.2.38569.dmg";

        ResInfo res6 = new ResInfo();
        res6.botId = 1002;
        res6.avcVersion = 1;
        res6.resType = 1;
        res6.resUrl = "https://dldir1.qq.com/invc/tt/QB/Jietu/Jietu_2.2.2(11054).dmg";

        var list2 = new List<ResInfo>();
        list2.Add(res4);
        list2.Add(res5);
        list2.Add(res6);
        botResInfos2.infos.Add(res4.resType, res4);
        botResInfos2.infos.Add(res5.resType, res5);
        botResInfos2.infos.Add(res6.resType, res6);
    }
    #endregion

    #region 未处理
    #region 单例 & DATA & EVENT

    // 单例
    private BotResDownloadManager() { }

    /// <summary>
    /// True means idle: Update skips network polling and Download stops looping.
    /// </summary>
    private bool isAllTaskCompleted = true;

    /// <summary>
    /// 各个下载资源的进度字符串
    /// </summary>
    private string mLastProgress;
    private string mCurrentProgress;

    private int mTaskCount = 0;

    /// <summary>
    /// Static; set when the loop has been started for the current connection and cleared when work
    /// stops, so IsNetworkReachability acts once per change.
    /// </summary>
    private static bool mWifiFlag = false;

    /// <summary>
    /// Lets mobile data be used without asking; cleared when Wi-Fi is seen and by ClearAll.
    /// </summary>
    private bool m_is4GFirst = false;

    /// <summary>
    /// Static; while true, IsNetworkReachability returns true at once and changes nothing.
    /// </summary>
    private static bool isPause = false;
    #endregion

    #region downloader
    /// <summary>
    /// Pending resources per bot; lists shrink as OnComplete removes finished items, and a key is
    /// removed only after its list is empty.
    /// </summary>
    private Dictionary<BotResInfos, List<ResInfo>> mDownloadDic;
    /// <summary>
    /// Bots whose lists have emptied, waiting for SubDownload to remove them and dispatch
    /// on_character_complete.
    /// </summary>
    List<BotResInfos> mNeedToRemoveKeys;
    #endregion

    #region Unity 生命周期

    /// <summary>
    /// Creates both collections; StartDownload, ClearAll and the network handlers use them, so
    /// those calls need Awake to have run.
    /// </summary>
    void Awake()
    {
        mNeedToRemoveKeys = new List<BotResInfos>();
        mDownloadDic = new Dictionary<BotResInfos, List<ResInfo>>();
    }

    void Start()
    {
    }
    #endregion

    #region EventDispatcher注册
    /// <summary>
    /// Listeners are added on enable and removed with the same handlers on disable, so a disabled
    /// manager ignores these events.
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.Instance.AddListener<ResInfo>("network_or_server_error", OnNetworkOrServerError);

        EventDispatcher.Instance.AddListener("On_network_error", OnNetworkError);

        EventDispatcher.Instance.AddListener<string>("on_network_change", OnNetworkChange);

        EventDispatcher.Instance.AddListener<long>("on_download_error", OnDownloadError);
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener<ResInfo>("network_or_server_error", OnNetworkOrServerError);

        EventDispatcher.Instance.RemoveListener("On_network_error", OnNetworkError);

        EventDispatcher.Instance.RemoveListener<string>("on_network_change", OnNetworkChange);

        EventDispatcher.Instance.RemoveListener<long>("on_download_error", OnDownloadError);
    }
    private void OnDestroy()
    {
        #region debug
        LogUtils.d(TAG, "destory the downloadmanager");
        #endregion
    }
    #endregion

    #region EventDispatcher回调方法
    private void OnNetworkChange(string status)
    {
        // Only a status equal to "mobileNetwork" (case-sensitive) clears mWifiFlag, so the next
        // poll on mobile data stops the loop and asks again.
        if (status == NetworkStatus.mobileNetwork.ToString())
        {
            mWifiFlag = false;
        }
        if (status.ToLower() == NetworkStatus.wifi.ToString().ToLower())
        {
        }
    }
    /// <summary>
    /// Any error code cancels all queues through ClearAll.
    /// </summary>
    private void OnDownloadError(long respCode)
    {
        #region debug
        LogUtils.d(TAG, "----OnDownloadError----" + respCode);
        #endregion
        ClearAll();
    }
    /// <summary>
    /// Pauses rather than cancels: the queues stay, but isPause stops polling from acting until
    /// StartDownload or ClearAll resets it.
    /// </summary>
    private void OnNetworkError()
    {
        isPause = true;
        mWifiFlag = false;
        StopAllDownload();
        StopAllCoroutines();
        #region debug
        LogUtils.d(TAG, "network error");
        #endregion
    }
    /// <summary>
    /// Handles the ResInfo-typed error event the same way as OnNetworkError.
    /// </summary>
    private void OnNetworkOrServerError(ResInfo resinfo)
    {
        isPause = true;
        mWifiFlag = false;
        StopAllDownload();
        StopAllCoroutines();
        #region debug
        LogUtils.d(TAG, "network or server error");
        #endregion
    }
    #endregion

    void Update()
    {
        // Polls only while work is pending, so an idle manager ignores network changes here.
        if (!isAllTaskCompleted)
        {
            IsNetworkReachability();
        }
    }
    #endregion
    #region 完成下载
    /// <summary>
    /// Linear search of the bot's infos for the first resource whose resUrl equals url exactly;
    /// returns null for a null bot or no match.
    /// </summary>
    private ResInfo GetResInfoByURL(string url, BotResInfos botResInfos)
    {
        if (botResInfos == null)
        {
            return null;
        }
        ResInfo resInfo = null;
        Dictionary<int, ResInfo> infos = botResInfos.infos;
        var iter = infos.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.resUrl == url)
            {
                resInfo = iter.Current.Value;
                break;
            }
        }
        iter.Dispose();
        return resInfo;
    }
    /// <summary>
    ///  取消所有下载
    /// </summary>
    public void ClearAll()
    {
        #region debug
        LogUtils.d(TAG, "--stop all downloading task----");
        #endregion
        // Resets every flag and queue and also clears DownloadFileManager2, unlike
        // StopAllDownload, which keeps the queues.
        m_is4GFirst = false;
        isPause = false;
        mWifiFlag = false;
        StopAllDownload();
        StopAllCoroutines();
        isAllTaskCompleted = true;
        mDownloadDic.Clear();
        mNeedToRemoveKeys.Clear();
        DownloadFileManager2.Instance.ClearAll();
    }

    /// <summary>
    /// Member names are compared as strings in OnNetworkChange, so renaming one changes which
    /// status strings match.
    /// </summary>
    private enum NetworkStatus
    {
        wifi,
        notReachable,
        mobileNetwork
    }
    #endregion
}
