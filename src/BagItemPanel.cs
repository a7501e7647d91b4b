/*
 * Shows the user's bag as a grid of tiles, one tile per owned item, built from the bag entries and
 * the item catalog of the current bot. A trailing "more" tile that opens the shop is added when
 * fewer items are shown than the catalog holds. Tiles keep in step through the
 * "on_update_item_selected" event: a click broadcasts the clicked item, and every enabled tile of
 * the same scene or effect type (6 or 7) moves its selected and using markers to match. Red points
 * come from ItemRedPointCacheUtils records, which clicks then save. The panel hears the key event
 * through a weak reference and destroys itself when closed, which also removes its tiles.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using System;

/// <summary>
/// One bag tile; SetBagItem fills it with an item, while SetMore turns it into the shop-opening
/// "more" tile, and the m_isMore flag decides which path a click takes.
/// </summary>
public class BagItem : MonoBehaviour {
    private const string TAG = "dev---unity----BagItem ";

    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private Text m_name;
    [SerializeField]
    private GameObject m_using;
    [SerializeField]
    private Image m_moreImg;
    [SerializeField]
    private Image m_selectedImg;

    /// <summary>
    /// Item currently shown; stays null until SetBagItem runs, and OnUpdateSelected returns early
    /// while it is null.
    /// </summary>
    private ItemInfo m_item;

    /// <summary>
    /// Set true only by SetMore and reset to false by SetBagItem, so a reused tile clicks the way
    /// it was last filled.
    /// </summary>
    private bool m_isMore = false;
    private UniConfig.ITEM_TYPE m_moreType;

    [SerializeField]
    private Image m_redPoint;

    private void Start() {
        LogUtils.d(TAG, "-----Start----");
    }

    /// <summary>
    /// The selection listener is attached only while the tile is enabled, and OnDisable removes it
    /// with the same handler.
    /// </summary>
    void OnEnable() {
        InitEvent();
    }

    void OnDisable() {
        RemoveEvent();
    }

    void InitEvent() {
        EventDispatcher.Instance.AddListener<ItemInfo>("on_update_item_selected",
            OnUpdateSelected);
    }

    void RemoveEvent() {
        EventDispatcher.Instance.RemoveListener<ItemInfo>("on_update_item_selected",
            OnUpdateSelected);
    }

    /// <summary>
    /// Runs on every broadcast, including one sent by this tile's own click, and does the UI work
    /// through Loom.QueueOnMainThread. Only types 6 and 7 react, and only to an item of their own
    /// type. For example, clicking item 70000 of type 7 turns on its own markers, turns them off on
    /// the other type 7 tiles and leaves type 6 tiles alone. Type strings must be numeric, because
    /// Int32.Parse throws otherwise.
    /// </summary>
    private void OnUpdateSelected(ItemInfo item) {
        Loom.QueueOnMainThread(() => {
            if (item == null || m_item == null) {
                return;
            }
            if ((Int32.Parse(m_item.type) == 6 || Int32.Parse(m_item.type) == 7)
                && Int32.Parse(item.type) == Int32.Parse(m_item.type)) {
                m_selectedImg.gameObject.SetActive(item.itemId == m_item.itemId);
                m_using.gameObject.SetActive(item.itemId == m_item.itemId);
            }
        });
    }
    
    /// <summary>
    /// If no red point image is assigned, only a warning is logged.
    /// </summary>
    private void ChangeBagItemRedPointStatus(bool isShow){
        if(m_redPoint != null){
            LogUtils.w(TAG,"---ChangeBagItemRedPointStatus-- ok, isShow = " + isShow);
            m_redPoint.gameObject.SetActive(isShow);
        }else{
            LogUtils.w(TAG,"---ChangeBagItemRedPointStatus-- null");
        }
    }

    /// <summary>
    /// Fills the tile and works out its markers from the user's current scene and effect ids. It
    /// then decides the red point from the saved records.
    /// </summary>
    public void SetBagItem(ItemInfo i, int count) {
        LogUtils.i(TAG, "---SetBagItem--" + i.itemId);
        BagItemInfo bagItemInfo = UInfoUtils.GetMyItemInfoById(i.itemId);
        this.m_item = i;
        // Only type 4 shows the count, as a colored suffix; name "X" with count 3 becomes X +
        // colorStart + "(3)" + colorEnd.
        if (Int32.Parse(this.m_item.type) == 4) {
            string colorStart = UniConfig.GetColorStrStart("#FED836");
            string colorEnd = UniConfig.GetColorStrEnd();
            m_name.text = i.name + colorStart + "(" + count + ")" + colorEnd;
        } else {
            m_name.text = string.Empty + i.name;
        }
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        string sceneId = uInfo.GetSceneId();
        string effectId = uInfo.GetEffectId();
        LogUtils.i(TAG, sceneId + "--," + effectId + "--," + i.adaptSceneIds + "--," + i.adaptEffectIds);

        string defaultScene = UInfoUtils.GetDefaultSceneByBotId(uInfo.GetBotId());

        // The using marker is cleared first so that a reused tile starts from off before the type
        // checks.
        m_using.SetActive(false);
        // A scene tile is in use when the current scene id equals adaptSceneIds as a whole string.
        // Nothing is marked while no scene is set.
        if (Int32.Parse(m_item.type) == 6 && !string.IsNullOrEmpty(sceneId)) {
            if (string.Equals(sceneId, i.adaptSceneIds)) {
                m_using.SetActive(true);
                m_selectedImg.gameObject.SetActive(true);
            } else {
                m_using.SetActive(false);
            }
        }
        // An effect tile matches on adaptEffectIds while an effect is set; when none is set, item
        // 70000 alone is marked as in use.
        if (Int32.Parse(m_item.type) == 7) {
            if (!string.IsNullOrEmpty(effectId)) {
                if (string.Equals(effectId, i.adaptEffectIds)) {
                    m_using.SetActive(true);
                    m_selectedImg.gameObject.SetActive(true);
                } else {
                    m_using.SetActive(false);
                }
            } else {
                if (m_item.itemId == 70000) {
                    m_using.SetActive(true);
                    m_selectedImg.gameObject.SetActive(true);
                }
            }
        }
        this.m_isMore = false;

        LoadIcon();

        // The red point shows only when no record exists. Types 6 and 7 check record kind 2 and
        // all others kind 1. Item 70000 and the bot's default scene item count as recorded, so
        // they never show a red point.
        bool hasRecord = false;
        if(Int32.Parse(this.m_item.type) == 7||Int32.Parse(this.m_item.type) == 6){
            hasRecord = ItemRedPointCacheUtils.GetInstance().HasRedPointRecord(this.m_item.itemId,UInfoUtils.GetUid(),this.m_item.type,2);
            if(m_item.itemId == 70000){
                LogUtils.d(TAG,"no effect item");
                hasRecord = true;
            }
            if(string.Equals(defaultScene, m_item.adaptSceneIds)){
                LogUtils.d(TAG,"default scene item");
                hasRecord = true;
            }
        }else{
            hasRecord = ItemRedPointCacheUtils.GetInstance().HasRedPointRecord(this.m_item.itemId,UInfoUtils.GetUid(),this.m_item.type,1);
        }

        LogUtils.d(TAG,"hasRecord = "+hasRecord+", m_item.itemId = "+m_item.itemId+", m_item.type = "+m_item.type);
        ChangeBagItemRedPointStatus(!hasRecord);
    }

    /// <summary>
    /// Hides the icon and both markers, shows the more image and stores the type that the shop
    /// event carries on click.
    /// </summary>
    public void SetMore(UniConfig.ITEM_TYPE moreType) {
        this.m_icon.gameObject.SetActive(false);
        this.m_selectedImg.gameObject.SetActive(false);
        this.m_moreImg.gameObject.SetActive(true);
        this.m_using.gameObject.SetActive(false);
        m_name.text = "更多";
        this.m_isMore = true;
        this.m_moreType = moreType;
    }

    /// <summary>
    /// A missing bound robot or an unreachable network shows a toast and stops. A "more" tile only
    /// asks for the shop. Any other tile broadcasts its selection before updating itself, so
    /// sibling tiles clear their markers.
    /// </summary>
    public void OnClickBagItem() {
        if (!UInfoUtils.HasBindRobot()) {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.ERROR_NO_ROBOT);
            return;
        }
        if (!UniNetWork.NetworkUtils.IsNetworkReachable()) {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        if (m_isMore) {
            LogUtils.i(TAG, "on click more...");
            EventDispatcher.Instance.Dispatch<UniConfig.ITEM_TYPE>("on_open_shop", m_moreType);
            return;
        }
        LogUtils.i(TAG, "on click bag item...");
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        string sceneId = uInfo.GetSceneId();
        string effectId = uInfo.GetEffectId();
        EventDispatcher.Instance.Dispatch<ItemInfo>("on_update_item_selected", m_item);

        // Only the field matching the clicked type is replaced, so the later scene and effect
        // request changes one value and resends the other as it currently stands.
        if (Int32.Parse(this.m_item.type) == 6) {
            sceneId = this.m_item.adaptSceneIds;
            m_selectedImg.gameObject.SetActive(true);
        } else if (Int32.Parse(this.m_item.type) == 7) {
            effectId = this.m_item.adaptEffectIds;
            m_selectedImg.gameObject.SetActive(true);
        } else {
            m_selectedImg.gameObject.SetActive(false);
            m_using.gameObject.SetActive(false);
        }

        // The red point is hidden at once, before the request or task is sent.
        ChangeBagItemRedPointStatus(false);

        // Type 4 sends a use request for one unit; type 2 submits a dance task whose condition
        // maps key 1 to 7 and key 2 to the danceDic entry for this item.
        if (Int32.Parse(this.m_item.type) == 4) {
            LogUtils.i(TAG, "start item to gift----");
            StoreUIManager.GetInstance().SendUseRequest(m_item.itemId, 1, m_item.score, m_item.name);
        } else if (Int32.Parse(this.m_item.type) == 2) {
            LogUtils.i(TAG, "start item to dance----");

            DanceActionTask danceActionTask = new DanceActionTask();
            SACondition condition = new SACondition();

            condition.condMap.Add(1, 7);
            condition.condMap.Add(2, (int)UniConfig.danceDic[m_item.itemId]);

            danceActionTask.saCondtion = condition;
            danceActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.DANCE);

            SpeechActionTaskManager.GetInstance().SubmitTask(danceActionTask);

            EventDispatcher.Instance.Dispatch("on_close_panel");
        } else if (Int32.Parse(this.m_item.type) == 6 || Int32.Parse(this.m_item.type) == 7) {
            LogUtils.i(TAG, "start item to scene/effect----");
            StoreUIManager.GetInstance().SendSetSceneAndEffectRequest(uInfo.GetBotId(), sceneId, effectId);
            ItemRedPointCacheUtils.GetInstance().SaveItemRedPoint(m_item.itemId,UInfoUtils.GetUid(),int.Parse(m_item.type).ToString(),2);
            EventDispatcher.Instance.Dispatch<int,UniConfig.ITEM_TYPE,bool>("on_item_redpoint",m_item.itemId,(UniConfig.ITEM_TYPE)Int32.Parse(this.m_item.type),false);
            return;
        }else{
            LogUtils.i(TAG, "start item action state task-----");


            // Any other type submits an item action state task with key 1 mapped to 12 and key 2
            // to this item's itemActionStateDic entry.
            ItemActionStateTask itemActionStateTask = new ItemActionStateTask();
            itemActionStateTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION_STATE);
            SACondition condition = new SACondition();

            condition.condMap.Add(1, 12);
            condition.condMap.Add(2, (int)UniConfig.itemActionStateDic[m_item.itemId]);

            itemActionStateTask.saCondtion = condition;

            SpeechActionTaskManager.GetInstance().SubmitTask(itemActionStateTask);

            EventDispatcher.Instance.Dispatch("on_close_panel");
        }
        // Reached by every type except 6 and 7 and by non-"more" tiles only. It saves record kind
        // 1 and tells listeners that this item's red point is now off.
        ItemRedPointCacheUtils.GetInstance().SaveItemRedPoint(m_item.itemId,UInfoUtils.GetUid(),int.Parse(m_item.type).ToString(),1);
        EventDispatcher.Instance.Dispatch<int,UniConfig.ITEM_TYPE,bool>("on_item_redpoint",m_item.itemId,(UniConfig.ITEM_TYPE)Int32.Parse(this.m_item.type),false);
    }

    /// <summary>
    /// The bundle path comes from the current avatar's botId and avcVersion. The file check is
    /// skipped when the path contains the streaming assets flag. Otherwise a missing file logs an
    /// error and leaves the icon as it was.
    /// </summary>
    private void LoadIcon() {
        
        AvatarInfo robotInfo = UASceneManager.self.GetCurAvatarInfo();
        string bundleName = ResourceUtils.GetResPathStr(robotInfo.botId, robotInfo.avcVersion);

        string resPath = bundleName + "/" + m_item.itemId.ToString();
        if(!resPath.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !System.IO.File.Exists(resPath)){
            LogUtils.e(TAG,"-item icon->"+resPath+" is not exist......");
            return;
        }
        
        AssetManager.Instance.LoadAsset(m_item.itemId.ToString(), m_item.itemId.ToString() + "_icon", bundleName, typeof(Sprite), (UnityEngine.Object[] spriteObj) => {
             LogUtils.d(TAG,"load img finish");
             for (int i = 0; i < spriteObj.Length; i++)
             {
                 // Only the sprite named itemId + "_icon" is used. The (bool) check on m_icon
                 // drops the result if the image was destroyed before the load finished.
                 if (string.Equals(m_item.itemId.ToString() + "_icon", spriteObj[i].name) && (bool)m_icon
                      && spriteObj[i] != null)
                 {
                     m_icon.sprite = (spriteObj[i] as Sprite);
                 }
             }
         }, null, true);
    }
}

/// <summary>
/// Bag panel for the ITEM, GIFT and DANCE types. The tab in m_currType starts as GIFT and is
/// rebuilt on each enable.
/// </summary>
public class BagItemPanel : MonoBehaviour, IKeventProcessor{
    private const string TAG = "dev---unity----BagItemPanel ";
    [SerializeField]
    private List<GameObject> m_toggleList;
    [SerializeField]
    private List<GameObject> m_panelList;
    [SerializeField]
    private Transform m_itemParent;
    [SerializeField]
    private Transform m_giftParent;
    [SerializeField]
    private Transform m_danceParent;

    /// <summary>
    /// The same weak reference is registered in OnEnable and removed in OnDisable.
    /// </summary>
    private WeakReference m_wr;

    private UniConfig.ITEM_TYPE m_currType = UniConfig.ITEM_TYPE.GIFT;

    /// <summary>
    /// Every tile created by InitItem, kept so that RemoveAllGo can destroy them before a rebuild
    /// or when the panel is disabled.
    /// </summary>
    private List<GameObject> m_goList;

    void Awake() {
        m_goList = new List<GameObject>();
    }

    void Start() {
    }

    /// <summary>
    /// Hides the scene UI, subscribes to events, registers for key events and builds the current
    /// tab. The dance toggle is hidden for the two bot ids checked here.
    /// </summary>
    void OnEnable() {
        EventDispatcher.Instance.Dispatch<bool>("on_hide_scene_ui", true);
        InitEvent();
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);
        InitItem(m_currType);
        GameObject danceToggle = GameObjectExtension.FindObject(gameObject,"danceItemToggle");
        if(danceToggle != null){
            UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            if(uInfo.GetBotId() == UniConfig.BOTID_NAKORURU || uInfo.GetBotId() == UniConfig.BOTID_UKYO) {
                danceToggle.SetActive(false);
            }
        }
    }

    void OnDisable() {
        RemoveEvent();
        RemoveAllGo();
        UASceneManager.self.RemoveKeyEventListener(m_wr);
    }

    void InitEvent() {
        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_switch_panel", OnSwithPanel);
        EventDispatcher.Instance.AddListener("on_close_panel", OnClosePanel);
        EventDispatcher.Instance.AddListener<int, jce.AvataUserIncome>("on_use_prop", OnUseProp);
    }

    void RemoveEvent() {
        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_switch_panel", OnSwithPanel);
        EventDispatcher.Instance.RemoveListener("on_close_panel", OnClosePanel);
        EventDispatcher.Instance.RemoveListener<int, jce.AvataUserIncome>("on_use_prop", OnUseProp);
    }

    /// <summary>
    /// Acts only when the used item's type equals the open tab, rebuilding the tiles on the main
    /// thread. A type 4 item also submits an item action task with key 1 mapped to 11 and then
    /// closes the panel.
    /// </summary>
    void OnUseProp(int itemId, jce.AvataUserIncome aui) {
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        ItemInfo item = ItemInfoCacheUtils.GetInstance().GetItemInfoById(uInfo.GetBotId(), itemId);
        if ((int)m_currType == Int32.Parse(item.type)) {
            Loom.QueueOnMainThread(() => {
                InitItem(m_currType);
                if (Int32.Parse(item.type) == 4) {
                    ItemActionTask itemActionTask = new ItemActionTask();
                    itemActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION);
                    SACondition condition = new SACondition();

                    condition.condMap.Add(1, 11);
                    condition.condMap.Add(2, (int)UniConfig.itemActionDic[itemId]);

                    itemActionTask.saCondtion = condition;
                    SpeechActionTaskManager.GetInstance().SubmitTask(itemActionTask);
                    OnClosePanel();
                }
            });
        }
    }

    void OnClosePanel() {
        OnClickMask();
    }

    void OnSwithPanel(UniConfig.ITEM_TYPE type) {
        InitItem(type);
    }

    /// <summary>
    /// GameObject.Destroy is deferred to the end of the frame, so old tiles stay in the hierarchy
    /// until then even though the list is emptied at once.
    /// </summary>
    private void RemoveAllGo() {
        for (int i = 0; i < m_goList.Count; i++) {
            GameObject.Destroy(m_goList[i]);
        }
        m_goList.Clear();
        m_goList = new List<GameObject>();
    }

    /// <summary>
    /// Any key event closes the panel and reports true.
    /// </summary>
    public bool OnKeyEvent(){
        OnClickMask();
        return true;
    }

    /// <summary>
    /// Restores the scene UI and touch first. DestroyImmediate then disables the panel, so
    /// OnDisable removes the listeners, the tiles and the key registration.
    /// </summary>
    public void OnClickMask(){
        EventDispatcher.Instance.Dispatch<bool>("on_hide_scene_ui", false);
        
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch", false);
        GameObject.DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Clears the old tiles, resets the tab's scroll content to the origin and walks the user's bag
    /// entries for this type. An entry is skipped if its adaptBotId is non-empty and lacks the
    /// current bot id as a substring, if the catalog for this bot and type lacks it, or if it is
    /// not visible. Example: six catalog items with four shown add a "more" tile, while six shown
    /// add none.
    /// </summary>
    public void InitItem(UniConfig.ITEM_TYPE type) {
        RemoveAllGo();
        m_currType = type;
        Transform parent = GetParentByType(type);
        parent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        List<ItemInfo> itemList = ItemInfoCacheUtils.GetInstance().GetItemInfosByTypeAndBotId((int)type, uInfo.GetBotId());

        Dictionary<int, BagItemInfo> myBagItemList = uInfo.GetBagItemInfoByType(type);
        int count = 0;
        foreach (KeyValuePair<int, BagItemInfo> kv in myBagItemList)
        {
            ItemInfo itemInfo = ItemInfoCacheUtils.GetInstance().GetItemInfoById(uInfo.GetBotId(), kv.Key);
            if(!string.IsNullOrEmpty(itemInfo.adaptBotId)){
                if(!itemInfo.adaptBotId.Contains(uInfo.GetBotId().ToString())){
                    continue;
                }
            }
            ItemInfo item = GetItem(kv.Value.itemId, itemList);
            if(item == null || !item.isVisible){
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
    /// Linear search; returns the first item with a matching id, or null if none matches.
    /// </summary>
    private ItemInfo GetItem(int itemId, List<ItemInfo> itemList) {
        ItemInfo item = null;
        for (int i = 0; i < itemList.Count; i++) {
            if (itemList[i].itemId == itemId) {
                item = itemList[i];
                break;
            }
        }
        return item;
    }

    /// <summary>
    /// Parents the "bagItem" resource object under the container and resets its local transform so
    /// the layout positions it. It is named after the item id or "more".
    /// </summary>
    private GameObject InitRes(string goName, Transform parent) {
        GameObject myWindowGO = (GameObject)ResourceUtils.loadResouceLocal("bagItem", string.Empty, "GameObject");
        myWindowGO.transform.SetParent(parent.transform);
        myWindowGO.transform.localPosition = new Vector3(0, 0, 0);
        myWindowGO.transform.localRotation = Quaternion.identity;
        myWindowGO.transform.localScale = Vector3.one;
        myWindowGO.name = goName;
        return myWindowGO;
    }

    /// <summary>
    /// Only ITEM, GIFT and DANCE have containers; any other type yields null.
    /// </summary>
    private Transform GetParentByType(UniConfig.ITEM_TYPE type) {
        Transform parent = null;
        switch (type) {
        case UniConfig.ITEM_TYPE.ITEM:
            parent = m_itemParent;
            break;
        case UniConfig.ITEM_TYPE.GIFT:
            parent = m_giftParent;
            break;
        case UniConfig.ITEM_TYPE.DANCE:
            parent = m_danceParent;
            break;
        default:
            break;
        }
        return parent;
    }

    /// <summary>
    /// Ignores its argument and shows the panel at the same index as each toggle that is on.
    /// m_panelList needs at least as many entries as m_toggleList.
    /// </summary>
    public void ChangeState(bool pIsOn) {
        for(int i=0;i<m_toggleList.Count;i++){
            if(m_toggleList[i].GetComponent<Toggle>().isOn){
                m_panelList[i].SetActive(true);
            }else{
                m_panelList[i].SetActive(false);
            }
        }
    }
}
