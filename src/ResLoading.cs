/*
 * Downloads a bot's zipped resource packages, unpacks each one, parses its config by resource
 * type, and caches the results. LoadRes records every ResInfo URL and starts
 * CheckNetworkAndDownload, which runs PingNetworkAndDownload one round at a time until every task
 * has completed. Each round either times out, marking the network lost and stopping downloads, or
 * restarts RealDownload when the network has just come back or progress has not moved. OnComplete
 * unpacks a finished package and passes it to the matching handler in compleDelegatePer. Any
 * failure sets mBotResInfos.isBroken. Start must run before LoadRes, because it creates the link
 * lists.
 */
using jce;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using MiniJSON;
using System.Linq;
using UnityEngine.SceneManagement;

public class ResLoading : MonoBehaviour {
    private const string TAG = "syvenex debug Unity Res::ResLoading ";

    /// <summary>
    /// Copy of mCurrentProgress taken at each reachable ping; a later comparison with it is used to
    /// detect a stalled download.
    /// </summary>
    private string mLastProgress;
    private string mCurrentProgress; //当前网络连接状态量
    private bool isCompleted = false;
    /// <summary>
    /// URLs still to fetch. Completed ones are removed from it before each restart.
    /// </summary>
    private List<string> mDownloadLinksList; //连接列表，传入下层
    /// <summary>
    /// URLs whose download finished. Once its count equals mTaskCount, every task is considered
    /// done.
    /// </summary>
    private List<string> mCompleteLinksList;
    private int mTaskCount = 0;
    /// <summary>
    /// Static, so every instance shares this flag. It is set false when a ping times out and true
    /// on the first reachable round afterwards, which triggers a restart.
    /// </summary>
    private static bool mWifiFlag = false;
    /// <summary>
    /// Reset to false before each RealDownload pass and set true by OnComplete. While it is false,
    /// RealDownload stops after sending the first request.
    /// </summary>
    private bool isCompleteOne = false; //判断当前压包处理是否完成。
    private BotResInfos mBotResInfos;

    /// <summary>
    /// List.Remove drops only the first matching entry and does nothing for URLs that are not in
    /// the list.
    /// </summary>
    void RemoveCompletedLink()
    {
        for (int i = 0; i < mCompleteLinksList.Count; i++)
        {
            mDownloadLinksList.Remove(mCompleteLinksList[i]);
        }
    }

    void StopAllDownload()
    {
        //停止网络通断的AB压包协程  终止协程
        for (int i = 0; i < mDownloadLinksList.Count; i++)
        {

            Singleton<DownloadFileManager>.Instance.StopDownload(mDownloadLinksList[i]);
        }
    }

    /// <summary>
    /// Turns a 0 to 1 fraction into a percentage string with two decimals, for example 0.4567
    /// becomes "45.67". The stall check compares these strings.
    /// </summary>
    void OnProgress(float progress)
    {
        mCurrentProgress = (progress * 100).ToString("0.00");
    }

    void OnComplete(string url, string path)
    {

        isCompleteOne = true;
        mCompleteLinksList.Add(url);
        Singleton<DownloadFileManager>.Instance.StopDownload(url); //完成当前的下载
        // Both progress values go back to "0", so the stall check sees no movement until the next
        // download reports progress.
        mCurrentProgress = mLastProgress = "0";
        // Setting isCompleted ends the CheckNetworkAndDownload loop the next time it checks the
        // flag.
        if (mTaskCount == mCompleteLinksList.Count)
        {
            isCompleted = true;
            //停止两个协程
            StopCoroutine(PingNetworkAndDownload());
            StopCoroutine(CheckNetworkAndDownload());
            LogUtils.d(TAG + " 已经全部下载完成，停止下载的协程！");
        }
        // If no ResInfo matches the URL, the field access below throws inside the try, and the bot
        // is marked broken.
        ResInfo resInfo = GetResInfoByURL(url, mBotResInfos);
        try
        {
        // The DOING state and the zip path are cached before unpacking starts, and the record is
        // saved again with SUCC only after decompression succeeds.
        resInfo.resLocalState = (int) UniAvataResLocalState.UAVATA_RESLOCALSTATE_DOING;
        resInfo.zipFilePath = path;
            LogUtils.d(TAG + "LoadingTask resInfo.zipFilePath: " + resInfo.zipFilePath);

        //资源下载成功后立刻存储
        BotResourceInfoCacheUtil.GetInstance().SaveResInfo(resInfo);

        var resPath = ResourceUtils.GetResPathStr(mBotResInfos.botId, resInfo.avcVersion);
        bool success = ZipUtils.DecompressSync(resInfo.zipFilePath, resPath);
        if (success)
        {
            resInfo.filePath = resPath;
            resInfo.resLocalState = (int) UniAvataResLocalState.UAVATA_RESLOCALSTATE_SUCC; //本地下载完成态，但是否完整，待运行检查
            BotResourceInfoCacheUtil.GetInstance().SaveResInfo(resInfo);
            // Resource types without a handler stay in the SUCC state without any config parsing.
            // A non-zero handler result marks the whole bot as broken.
            if (this.compleDelegatePer.ContainsKey((UniAvataResourceType)resInfo.resType))
            {
                int result =  this.compleDelegatePer[(UniAvataResourceType)resInfo.resType](mBotResInfos.botId, resInfo);
                if (result != 0)//失败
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
        }catch(Exception e)
        {
            mBotResInfos.isBroken = true;
            LogUtils.d(TAG + e.Message);
        }
    }

    [SerializeField]
    Text mDebugText;
    void Start()
    {
        mCompleteLinksList = new List<string>();
        mDownloadLinksList = new List<string>();
    }

    /// <summary>
    /// Logs the resource type and returns -1, the failure code the handlers pass back to
    /// OnComplete.
    /// </summary>
    private static int OnErr(string resourceType)
    {
        LogUtils.d($"syvenex debug Unity Res::ResLoading {resourceType} OnErr");
        return -1;
    }

    /// <summary>
    /// Handlers keyed by resource type. Each takes the bot id and the unpacked ResInfo, reads the
    /// config at GetCfgPathStr, and returns 0 on success or -1 through OnErr.
    /// </summary>
    private readonly Dictionary<UniAvataResourceType, Func<int, ResInfo, int>> compleDelegatePer = new Dictionary<UniAvataResourceType, Func<int, ResInfo, int>>() {
        {UniAvataResourceType.UAVATA_RESOURCE_TYPE_UI, (int botId, ResInfo resInfo) =>
            {
                var cfgPath = ResourceUtils.GetCfgPathStr(botId, resInfo);
                LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_UI cfgPath = {cfgPath}");
                // The UI handler looks up "loadingUi" and builds two image paths of the form
                // cfgPath/name.suffix. Its existence checks have empty bodies, and it returns 0
                // even after an exception.
                try
                {
                    string readText = File.ReadAllText(cfgPath);
                    LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE cfgJson = {readText}");
                    var cfgJson = Json.Deserialize(readText) as Dictionary<string, object>;
			        if (cfgJson != null)
                    {
                        if (cfgJson.TryGetValue("loadingUi", out var scene_obj))
                        {
                            var descObj = scene_obj as Dictionary<string, object>;
                            // 提示图片路径
                            var descImagePath = $"{cfgPath}/{Convert.ToString(descObj["descImage"])}.{Convert.ToSingle(descObj["descImageSuffix"])}";
                            if (File.Exists(descImagePath)) //判定一下文件是否存在
                            {
                            }
                            
                            // 提示文字图片
                            var descTextPath = $"{cfgPath}/{Convert.ToString(descObj["descTextImage"])}.{Convert.ToSingle(descObj["descTextImageSuffix"])}";
                            if (File.Exists(descTextPath)) //判定一下文件是否存在
                            {
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    LogUtils.d($"syvenex debug Unity Res::ResLoading {exception.Message}");
                }
                return 0;
			}
		}, {UniAvataResourceType.UAVATA_RESOURCE_TYPE_SCENE, (int botId, ResInfo resInfo) =>
			{
				SceneInfos sceneInfos = new SceneInfos();
				LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE cfgPath = {ResourceUtils.GetCfgPathStr(botId, resInfo)}");
                string defaultSceneName = string.Empty;
				try {
					string readText = File.ReadAllText(ResourceUtils.GetCfgPathStr(botId, resInfo));
					LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE cfgJson = {readText}");
					// Each top-level value that is a JSON object becomes a SceneInfo under its
					// key, and other values are skipped. A null parse result or a missing field
					// throws, which is caught and returns -1.
					var cfgJson = Json.Deserialize(readText) as Dictionary<string, object>;
					var sceneDict = cfgJson;
					LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE sceneDict = {sceneDict} {sceneDict.Count} {sceneDict.Keys} {sceneDict.Values}");
					foreach (var sceneItem in sceneDict) {
						var sceneInfo = new SceneInfo();
						var sceneInfoJson = sceneItem.Value as Dictionary<string, object>;
						LogUtils.d($"syvenex debug Unity Res::ResLoading sceneInfoJson = {sceneInfoJson}");
						if (sceneInfoJson == null) {
							continue;
						}

						sceneInfo.avcVersion = resInfo.avcVersion;
						sceneInfo.sceneNameAlias = Convert.ToString(sceneInfoJson["sceneNameAlias"]);
						sceneInfo.sceneName = Convert.ToString(sceneInfoJson["sceneName"]);
						sceneInfo.sceneNameFile = Convert.ToString(sceneInfoJson["sceneNameFile"]);
						sceneInfo.isDefault = Convert.ToInt32(sceneInfoJson["isDefault"]);
                        // Example: entries "a" with isDefault 0 and "b" with isDefault 1 give two
                        // SceneInfos, and b's sceneName becomes the default. If several entries
                        // have isDefault 1, the last one wins.
                        if (sceneInfo.isDefault == 1) {
                            defaultSceneName = sceneInfo.sceneName;
                        }
						LogUtils.d($"syvenex debug Unity Res::ResLoading sceneInfo = {sceneInfo}");

						sceneInfos.infos.Add(sceneItem.Key, sceneInfo);
					}
					SceneInfoCacheUtils.GetInstance().SaveSceneInfos(sceneInfos);
				}
				catch (Exception e) {
					LogUtils.d($"syvenex debug Unity Res::ResLoading {e.Message}");
					return OnErr("UAVATA_RESOURCE_TYPE_SCENE");
				}
                // The current scene name is changed only after parsing succeeded and a default
                // scene was found.
                if (!string.IsNullOrEmpty(defaultSceneName))
                {
                    UASceneManager.self.mCurSceneName = defaultSceneName;
                }
				return 0;
			}
		}, {UniAvataResourceType.UAVATA_RESOURCE_TYPE_BOT, (int botId, ResInfo resInfo) =>
			{
				var avatarInfo = new AvatarInfo();
				avatarInfo.botId = botId;
				avatarInfo.avcVersion = resInfo.avcVersion;
				LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE cfgPath = {ResourceUtils.GetCfgPathStr(botId, resInfo)}");
				try {
					string readText = File.ReadAllText(ResourceUtils.GetCfgPathStr(botId, resInfo));
					LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE cfgJson = {readText}");
					var cfgJson = Json.Deserialize(readText) as Dictionary<string, object>;
					if (cfgJson == null) {
						LogUtils.d($"syvenex debug Unity Res::ResLoading {readText} convert to dict is null");
						return OnErr("UAVATA_RESOURCE_TYPE_BOT");
					}

					LogUtils.d($"syvenex debug Unity Res::ResLoading UAVATA_RESOURCE_TYPE_SCENE botId = {botId} {cfgJson}");
					// The bot config is keyed by the bot id as a string, for example "20004". A
					// missing key makes the Dictionary indexer throw, which the catch turns into
					// -1.
					var avatarInfoJson = cfgJson[Convert.ToString(botId)] as Dictionary<string, object>;
					if (avatarInfoJson == null) {
						LogUtils.d($"syvenex debug Unity Res::ResLoading {readText} dict get {botId} to avatarInfoJson is null");
						return OnErr("UAVATA_RESOURCE_TYPE_BOT");
					}

					var rigInfoJson = avatarInfoJson["rig"] as Dictionary<string, object>;
					if (rigInfoJson == null) {
						LogUtils.d($"syvenex debug Unity Res::ResLoading {readText} avatarInfoJson get rig to rigInfoJson is null {avatarInfoJson["rig"]}{avatarInfoJson["rig"].GetType()}");
						return OnErr("UAVATA_RESOURCE_TYPE_BOT");
					}
					var rigInfo = new RigInfo {
						rigNameAlias = Convert.ToString(rigInfoJson["rigNameAlias"]),
						rigName = Convert.ToString(rigInfoJson["rigName"]),
						rigNameFile = Convert.ToString(rigInfoJson["rigNameFile"])
					};
					avatarInfo.avatarRigInfo = rigInfo;

					var suitJson = avatarInfoJson["suit"] as Dictionary<string, object>;
					if (suitJson == null) {
						LogUtils.d($"syvenex debug Unity Res::ResLoading {readText} avatarInfoJson get suit to suitJson is null");
						return OnErr("UAVATA_RESOURCE_TYPE_BOT");
					}
					foreach (var item in suitJson)
                    {
						var suitInfoJson = item.Value as Dictionary<string, object>;
						if (suitInfoJson == null) {
							LogUtils.d($"syvenex debug Unity Res::ResLoading {readText} {item.Value} to suitInfoJson is null");
							return OnErr("UAVATA_RESOURCE_TYPE_BOT");
						}
						var suitInfo = new SuitInfo {
							suitNameAlias = Convert.ToString(suitInfoJson["suitNameAlias"]),
							suitName = Convert.ToString(suitInfoJson["suitName"]),
							suitNameFile = Convert.ToString(suitInfoJson["suitNameFile"]),
							isDefault = Convert.ToInt32(suitInfoJson["isDefault"])
						};
						// Suits with isDefault 1 are copied into defaultSuitInfo, and a later
						// default overwrites an earlier one.
						if (suitInfo.isDefault == 1) {
							avatarInfo.defaultSuitInfo = new AvatarSuitInfo {
								suitName = suitInfo.suitName,
								suitNameAlias = suitInfo.suitNameAlias,
								suitNameFile = suitInfo.suitNameFile
							};
						}

						avatarInfo.avatarSuitInfos.Add(item.Key, suitInfo);
					}

					var actionJson = avatarInfoJson["action"] as Dictionary<string, object>;
					if (actionJson == null) {
						LogUtils.d($"syvenex debug Unity Res::ResLoading {readText}get action to actionJson is null");
						return OnErr("UAVATA_RESOURCE_TYPE_BOT");
					}
					foreach (var item in actionJson) {
						var actionInfoJson = item.Value as Dictionary<string, object>;
						if (actionInfoJson == null) {
							LogUtils.d($"syvenex debug Unity Res::ResLoading {readText} {item.Value} to actionInfoJson is null");
							return OnErr("UAVATA_RESOURCE_TYPE_BOT");
						}
						var actionInfo = new ActionInfo {
							actionNameAlias = Convert.ToString(actionInfoJson["actionNameAlias"]),
							actionName = Convert.ToString(actionInfoJson["actionName"]),
							actionNameFile = Convert.ToString(actionInfoJson["actionNameFile"]),
							cameraName = Convert.ToString(actionInfoJson["cameraName"])
						};
						avatarInfo.avatarActionInfos.Add(item.Key, actionInfo);
					}
				}
				catch (Exception e) {
					LogUtils.d($"syvenex debug Unity Res::ResLoading {e.Message}");
					return OnErr("UAVATA_RESOURCE_TYPE_BOT");
				}
				// The avatar becomes current and is cached only after the rig, every suit and
				// every action parsed without error.
				UASceneManager.self.SetCurAvatarInfo(avatarInfo);
				AvatarInfoCacheUtils.GetInstance().SaveAvatarInfo(avatarInfo);
				return 0;
			}
		}
	};

    /// <summary>
    /// mTaskCount is the number of ResInfo entries, and all of them must reach OnComplete before
    /// isCompleted is set.
    /// </summary>
    public void LoadRes(BotResInfos botResInfos)
    {
        mBotResInfos = botResInfos;
        foreach(var resInfo in mBotResInfos.infos.Values)
        {
            mDownloadLinksList.Add(resInfo.resUrl);
        }
        LogUtils.d(TAG + "LoadRes botResInfos = " + botResInfos);

        mTaskCount = botResInfos.infos.Count;
        StartCoroutine(CheckNetworkAndDownload());

    }

    //网络连接实时检验，一旦出现网络中断，立刻停止所有后台下载 ,不中断则不会管任何操作
    IEnumerator CheckNetworkAndDownload()
    {
        while (!isCompleted)
        {
            // Yielding on the nested coroutine keeps ping rounds from overlapping.
            yield return StartCoroutine(PingNetworkAndDownload());
        }

    }
    //不同的离线（或者完整性）情况,开始/恢复 下载的AB压包条件 	
    IEnumerator PingNetworkAndDownload()
    {
        Ping ping = new Ping("www.qq.com");

        int t = 0;
        // Polls every 0.1 s and gives up when the check finds t > 20, which is after 22 waits or
        // about 2.2 s. Downloads are then stopped, and the next round pings again.
        while (!ping.isDone)
        {
            yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.1f);
            if (t > 20)
            {
                t = 0;
                mWifiFlag = false;
                StopAllDownload();
                yield break;
            }
            t++;
        }
        if (ping.isDone)
        {
            // Progress is snapshotted here, so the stall check below fires when no progress
            // callback changes mCurrentProgress during the 0.5 s wait.
            mLastProgress = mCurrentProgress;
            //网络恢复，进行断点续传
            yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.5f);
            if (isCompleted)
            {
                yield break; //结束所有协程。随着本协程的中断，Checknetwork协程也会中断Eddit
            }
            // First reachable round after start or after a timeout: stop any requests, drop
            // finished URLs, and start the remaining ones again.
            if (mWifiFlag == false)
            {
                mWifiFlag = true;

                // 重新按照现有进度进行下载
                StopAllDownload();
                RemoveCompletedLink();
                isCompleteOne = false;
                RealDownload();
            }
            if (!isCompleted && mCurrentProgress == mLastProgress)
            {  //当前没全部下载完，但前后两次下载进度相同则说明没下载了

                StopAllDownload();
                RemoveCompletedLink();
                isCompleteOne = false;
                RealDownload();
            }
        }
    }

    /// <summary>
    /// Starts downloads for the pending URLs into UniConfig.ANDROID_ZIP_PATH. A null handler ends
    /// the pass without reaching the save step. A zip already on disk goes straight to OnComplete
    /// and ends the pass.
    /// </summary>
    void RealDownload()
    {
        for (int i = 0; i < mDownloadLinksList.Count; i++)
        {
            string url = mDownloadLinksList[i];
            ResInfo resInfo = GetResInfoByURL(url, mBotResInfos);
            LogUtils.d(TAG + "LoadingTask resInfo.resUrl: " + resInfo.resUrl);
            UnityWebRequest unityWebRequest = null;

            DownloadHandler _downloadHandler = Singleton<DownloadFileManager>.Instance.StartDownload(
              resInfo.resUrl,
              UniConfig.ANDROID_ZIP_PATH,
              out unityWebRequest
            );
            if (_downloadHandler == null)
            {
                LogUtils.e(TAG + "downloadHandler is null!!");
                return;
            }

            string zipFilePath = _downloadHandler.DirectoryPath + "/" + _downloadHandler.FileName;
            if (File.Exists(zipFilePath))
            { //如果已经下载完成了，则这里不会添加complete回调，会一直卡住，怎么办
                LogUtils.e($"{TAG}{_downloadHandler.FileName} 文件已存在！！");
                OnComplete(resInfo.resUrl, zipFilePath);
                break;
            }

            _downloadHandler.RegisteCompleteBack(OnComplete);
            _downloadHandler.RegisteProgressBack(OnProgress);
            unityWebRequest.SendWebRequest(); /// 开始异步下载
            if (!isCompleteOne) break;
            LogUtils.d(TAG + " unityWebRequest.isDone = " + unityWebRequest.isDone);
        }
        // Runs at the end of every pass while isBroken is still false, saving the av config and
        // all ResInfos.
        if (!mBotResInfos.isBroken)
        {
            AvCfgCacheUtil.GetInstance().SetAvCfg(mBotResInfos);
            BotResourceInfoCacheUtil.GetInstance().SaveResInfos(mBotResInfos);
        }
    }

    /// <summary>
    /// Linear search that returns the first ResInfo with the same URL. It returns null when
    /// botResInfos is null or nothing matches.
    /// </summary>
    ResInfo GetResInfoByURL(string url, BotResInfos botResInfos)
    {
        if (botResInfos == null)
            return null;
        ResInfo resInfo = null;
        Dictionary<int, ResInfo> resInfoMap = botResInfos.infos;
        foreach (KeyValuePair<int, ResInfo> item in resInfoMap)
        {
            if (item.Value.resUrl == url)
            {
                resInfo = item.Value;
                break;
            }
        }
        return resInfo;
    }
}
