/*
 * Bag panel for scene and effect items, built on BagBasePanel and its tile list and helpers. Each
 * build lists the bot's default scene items first, whether owned or not. For effects, item 70000
 * comes next, then owned items usable by the current bot. A "more" tile ends the list when fewer
 * tiles are counted than the catalog holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jce;
using UnityEngine.UI;

public class BagSceneEffectPanel : BagBasePanel {

    private const string TAG = "dev---unity----BagSceneEffectPanel ";
    [SerializeField]
    private Transform m_sceneParent;
    [SerializeField]
    private Transform m_effectParent;

    /// <summary>
    /// The SCENE tab is chosen after base.Awake, so OnEnable builds the scene list first.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        m_currType = UniConfig.ITEM_TYPE.SCENE;
    }

    protected override void OnEnable() {
        base.OnEnable();
        InitItem(m_currType);
    }

    private string GetDefaultSceneByBotId(int botId){
        string defaultScene = string.Empty ;
        switch(botId){
            case 14004:
                defaultScene = UniConfig.SCENE_DAJI_TAIKONG;
                break;
            case 14005:
                defaultScene = UniConfig.SCENE_DAJI_NVPU;
                break;                
            case 14007:
                defaultScene = UniConfig.SCENE_JYJ;
                break;
            case 14008:
                defaultScene = UniConfig.SCENE_NKLL;
                break;
        }
        return defaultScene;
    }

    /// <summary>
    /// base.InitItem runs before the lists are built here.
    /// </summary>
    public override void InitItem(UniConfig.ITEM_TYPE type) {
        base.InitItem(type);
        m_currType = type;
        Transform parent = GetParentByType(type);
        parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        List<ItemInfo> itemList = ItemInfoCacheUtils.GetInstance().GetItemInfosByTypeAndBotId((int)type, uInfo.GetBotId());
        
        string currSceneId = uInfo.GetSceneId();
        string currEffectId = uInfo.GetEffectId();
        string defaultScene = UInfoUtils.GetDefaultSceneByBotId(uInfo.GetBotId());

        // Default scene items are added with a count of 1 and are not counted toward the "more"
        // check.
        foreach (ItemInfo itemInfo in itemList){
            if(string.Equals(defaultScene,itemInfo.adaptSceneIds)){
                GameObject go = InitRes(itemInfo.itemId.ToString(), parent);
                BagItem bagItem = go.GetComponent<BagItem>();
                ItemInfo item = GetItem(itemInfo.itemId, itemList);
                bagItem.SetBagItem(item, 1);
                m_goList.Add(go);
            }
        }

        if(type == UniConfig.ITEM_TYPE.EFFECT){
            // Added for every effect list whether or not the user owns it.
            ItemInfo itemInfo = ItemInfoCacheUtils.GetInstance().GetItemInfoById(uInfo.GetBotId(),70000); // no effect
            GameObject go = InitRes(itemInfo.itemId.ToString(), parent);
            BagItem bagItem = go.GetComponent<BagItem>();
            bagItem.SetBagItem(itemInfo, 1);
            m_goList.Add(go);
        }

        Dictionary<int, BagItemInfo> myBagItemList = uInfo.GetBagItemInfoByType(type);
        // Starts at 1 for scenes to stand for the default scene tile, and at 0 for effects. For
        // example, five scene catalog items with three other owned ones give 4, so a "more" tile
        // is added.
        int count = type == UniConfig.ITEM_TYPE.EFFECT?0:1;
        foreach (KeyValuePair<int, BagItemInfo> kv in myBagItemList)
        {
            // Owned items are skipped when the bot is not in adaptBotIds or the item is missing
            // from the catalog. Default scene items are skipped too, since they were already added
            // above.
            if(!kv.Value.adaptBotIds.Contains(uInfo.GetBotId())){
                continue;
            }
            ItemInfo item = GetItem(kv.Value.itemId, itemList);
            if(item == null){
                continue;
            }

            if(string.Equals(defaultScene,item.adaptSceneIds)){
                continue;
            }

            GameObject go = InitRes(kv.Value.itemId.ToString(), parent);
            BagItem bagItem = go.GetComponent<BagItem>();
            bagItem.SetBagItem(item, kv.Value.count);
            m_goList.Add(go);
            count++;
        }

        LogUtils.i(TAG, "itemList.Count-->" + itemList.Count + ", type-->" + type);
        if (count < itemList.Count) {
            GameObject go = InitRes("more", parent);
            BagItem bagItem = go.GetComponent<BagItem>();
            bagItem.SetMore(m_currType);
            m_goList.Add(go);
        }
    }

    /// <summary>
    /// Only SCENE and EFFECT have containers; any other type yields null.
    /// </summary>
    private Transform GetParentByType(UniConfig.ITEM_TYPE type) {
        Transform parent = null;
        switch (type) {
        case UniConfig.ITEM_TYPE.SCENE:
            parent = m_sceneParent;
            break;
        case UniConfig.ITEM_TYPE.EFFECT:
            parent = m_effectParent;
            break;
        default:
            break;
        }
        return parent;
    }
}
