/*
 * Test buttons that each build a BotResInfos for one bot id, holding three ResInfo entries, and
 * hand it to the BotResDownloadManager on the same GameObject. Both handlers fill the same fields
 * and differ only in the bot id and the download URLs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestDownload2 : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// All three entries share version 1 and the container's bot id; their resType values of 3, 2
    /// and 1 tell them apart.
    /// </summary>
    public void OnClickBtnRed()
    {
       
        BotResInfos botResInfos = new BotResInfos();
        botResInfos.isLocalCached = false;
        botResInfos.botId = 1001;
        ResInfo resInfo1 = new ResInfo();
        resInfo1.botId = 1001;
        resInfo1.avcVersion = 1;
        resInfo1.resType = 3;
        resInfo1.resUrl = "https://dldir1.qq.com/qqfile/QQforMac/QQ_V6.5.2.dmg";

        ResInfo resInfo2 = new ResInfo();
        resInfo2.botId = 1001;
        resInfo2.avcVersion = 1;
        resInfo2.resType = 2;
        resInfo2.resUrl = "https://dldir1.qq.com/weixin/mac/WeChat_2.3.20.18.dmg";

        ResInfo resInfo3 = new ResInfo();
        resInfo3.botId = 1001;
        resInfo3.avcVersion = 1;
        resInfo3.resType = 1;
        resInfo3.resUrl = "https://dldir1.qq.com/music/clntupate/mac/QQMusicMac_Mgr.dmg";
        List<ResInfo> list = new List<ResInfo>();
        list.Add(resInfo1);
        list.Add(resInfo2);
        list.Add(resInfo3);
         // infos.Add uses resType as the key, so the three distinct types 3, 2 and 1 each get
         // their own entry.
         botResInfos.infos.Add(resInfo1.resType, resInfo1);
        botResInfos.infos.Add(resInfo2.resType, resInfo2);
        botResInfos.infos.Add(resInfo3.resType, resInfo3);
        // The manager must be on this same GameObject, because GetComponent returns null
        // otherwise.
        BotResDownloadManager BotResDownloadManager = this.GetComponent<BotResDownloadManager>();

        BotResDownloadManager.StartDownload(botResInfos, false);
    }


    /// <summary>
    /// Mirrors OnClickBtnRed, using bot id 1002 and different URLs.
    /// </summary>
    public void OnClickBtnGreen()
    {
       
        BotResInfos botResInfos = new BotResInfos();
        botResInfos.isLocalCached = false;
        botResInfos.botId = 1002;
        ResInfo resInfo1 = new ResInfo();
        resInfo1.botId = 1002;
        resInfo1.avcVersion = 1;
        resInfo1.resType = 3;
        resInfo1.resUrl = "https://dldir1.qq.com/invc/tt/QQBrowser_for_Mac.dmg";

        ResInfo resInfo2 = new ResInfo();
        resInfo2.botId = 1002;
        resInfo2.avcVersion = 1;
        resInfo2.resType = 2;
        resInfo2.resUrl = "https://dldir1.qq.com/qqtv/mac/channel_txcm/QQLive_channel_TencentComputerManager_1.9.2.38569.dmg";

        ResInfo resInfo3 = new ResInfo();
        resInfo3.botId = 1002;
        resInfo3.avcVersion = 1;
        resInfo3.resType = 1;
        resInfo3.resUrl = "https://dldir1.qq.com/invc/tt/QB/Jietu/Jietu_2.2.2(11054).dmg";
        List<ResInfo> list = new List<ResInfo>();
        list.Add(resInfo1);
        list.Add(resInfo2);
        list.Add(resInfo3);
        botResInfos.infos.Add(resInfo1.resType, resInfo1);
        botResInfos.infos.Add(resInfo2.resType, resInfo2);
        botResInfos.infos.Add(resInfo3.resType, resInfo3);
        BotResDownloadManager BotResDownloadManager = this.GetComponent<BotResDownloadManager>();
        BotResDownloadManager.StartDownload(botResInfos, false);
    }


}
