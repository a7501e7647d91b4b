/*
 * Shows the store grid for one item type at a time. InitItem destroys the previous cells, fetches
 * the current bot's items of that type, sorts them by order and creates a StoreItem cell for each
 * visible one under that type's container. OnEnable opens a tab and registers events and a key
 * listener; OnDisable undoes these, resets the tab to gift and destroys the cells. Buy and use
 * events rebuild the grid on the main thread only when the item belongs to the open tab.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class StorePanel : MonoBehaviour, IKeventProcessor
{
    private readonly string TAG = "obralin Unity--->StorePanel ";

    [SerializeField] private Transform m_clothParent;
    [SerializeField] private Transform m_itemParent;
    [SerializeField] private Transform m_giftParent;
    [SerializeField] private Transform m_danceParent;
    [SerializeField] private Transform m_funcParent;
    [SerializeField] private Transform m_sceneParent;
    [SerializeField] private Transform m_effectParent;
    [SerializeField] private ToggleGroup m_toggleGroup;
    [SerializeField] private GameObject m_layoutContent;

    /// <summary>
    /// Holds every cell InitItem creates so the next rebuild can destroy them; it is created in
    /// Awake, before OnEnable first uses it.
    /// </summary>
    private List<GameObject> m_goList;

    private UniConfig.ITEM_TYPE m_currType;

    /// <summary>
    /// The same instance is given to AddKeyEventListener in OnEnable and to RemoveKeyEventListener
    /// in OnDisable.
    /// </summary>
    private WeakReference m_wr;

    /// <summary>
    /// Keeps the dance animations from being loaded more than once per panel instance; it is set
    /// only after a Robot object is found.
    /// </summary>
    private bool m_loadDanceFlag = false;

    void Start()
    {
    }

    void Awake()
    {
        m_goList = new List<GameObject>();
    }

    private void OnEnable()
    {
        UniConfig.HasRolePanel = true;
        InitEvent();
        // The enum's zero value means no tab has been chosen, so gift opens. OnDisable sets the
        // field to gift, so each later enable also opens gift.
        if (m_currType == default(UniConfig.ITEM_TYPE))
        {
            InitItem(UniConfig.ITEM_TYPE.GIFT);
        }
        else
        {
            InitItem(m_currType);
        }
        
        // Hidden for two bots on every enable; nothing here shows the tab again for other bots.
        GameObject daneTab = m_layoutContent.FindObject("danceToggle");

        if(daneTab != null)
        {
            UInfo u = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            if (u.GetBotId() == UniConfig.BOTID_NAKORURU || u.GetBotId() == UniConfig.BOTID_UKYO)
            {
                daneTab.SetActive(false);
            }
        }
        
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);
        EventDispatcher.Instance.Dispatch("on_close_panel");
        EventDispatcher.Instance.Dispatch("on_hide_scene_ui", true);
    }

    private void OnDisable()
    {
        UniConfig.HasRolePanel = false;
        if (m_layoutContent != null)
        {
            m_layoutContent.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
        // Together with the OnEnable check, this makes the next enable start on the gift tab.
        m_currType = UniConfig.ITEM_TYPE.GIFT;
        RemoveEvent();
        RemoveAllGo();
        UASceneManager.self.RemoveKeyEventListener(m_wr);
        EventDispatcher.Instance.Dispatch("on_hide_scene_ui", false);
    }

    private void InitEvent()
    {
        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_switch_panel", OnSwithPanel);
        EventDispatcher.Instance.AddListener<int, jce.AvataUserIncome>("on_buy_prop", OnBuyProp);  //for item type==4
        EventDispatcher.Instance.AddListener<int, jce.AvataUserIncome>("on_use_prop", OnUseProp);  //for item type==4
    }

    private void RemoveEvent()
    {
        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_switch_panel", OnSwithPanel);
        EventDispatcher.Instance.RemoveListener<int, jce.AvataUserIncome>("on_buy_prop", OnBuyProp);
        EventDispatcher.Instance.RemoveListener<int, jce.AvataUserIncome>("on_use_prop", OnUseProp);
    }

    private void OnUseProp(int itemId, jce.AvataUserIncome aui)    //进入场景以后，使用光环变身
    {
        // Rebuilds only when the used item's type matches the open tab. For type 4 it also submits
        // an item action task; itemActionDic must contain itemId, since the dictionary indexer
        // throws otherwise.
        UInfo ui = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        ItemInfo item = ItemInfoCacheUtils.GetInstance().GetItemInfoById(ui.GetBotId(), itemId);
        if ((int)m_currType == int.Parse(item.type))
        {
            Loom.QueueOnMainThread(() =>
            {
                InitItem(m_currType);
                if (int.Parse(item.type) == 4)    //光环变身半身触发进入Idle动作
                {
                    ItemActionTask task = new ItemActionTask();
                    task.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION);
                    SACondition saCondition = new SACondition();
                    saCondition.condMap.Add((int)UniConfig.Action_Cond_Key.ACTION_TYPE, (int)UniConfig.Action_Type.ITEM);
                    saCondition.condMap.Add((int)UniConfig.Action_Cond_Key.ITEM_ID, (int)UniConfig.itemActionDic[itemId]);   //动作id
                    task.saCondtion = saCondition;
                    SpeechActionTaskManager.GetInstance().SubmitTask(task);
                }
            });
        }
        
    }
    private void OnBuyProp(int itemId, jce.AvataUserIncome aui)
    {
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        LogUtils.d(TAG, "OnBuyProp --itemId-->" + itemId);
        ItemInfo item = ItemInfoCacheUtils.GetInstance().GetItemInfoById(uInfo.GetBotId(), itemId);
        // Unknown ids are logged and ignored; otherwise the grid is rebuilt only when the bought
        // item's type matches the open tab.
        if (item == null)
        {
            LogUtils.e(TAG, "item is null, itemId=="+itemId);
            return;
        }
        if ((int)m_currType == int.Parse(item.type))
        {
            Loom.QueueOnMainThread(() =>
            {
                InitItem(m_currType);
            });
        } 
    }

    private void OnSwithPanel(UniConfig.ITEM_TYPE type)
    {
        InitItem(type);
    }

    private ItemInfo GetItem(int itemId, List<ItemInfo> itemList)
    {
        // Linear search that returns the first item with the given id, or null when none matches.
        ItemInfo item = null;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].itemId == itemId)
            {
                item = itemList[i];
                break;
            }
        }
        return item;
    }

    private GameObject InitRes(string goName, Transform parent)
    {
        // Loads the local storeItem prefab, parents it under the container, resets its local
        // position, rotation and scale, and names it by the item id.
        GameObject go = (GameObject)ResourceUtils.loadResouceLocal("storeItem", string.Empty, "GameObject");
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(0, 0, 0);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.name = goName;
        return go;
    }

    /// <summary>
    /// 初始化商店面板
    /// </summary>
    /// <param name="type"></param>
    public void InitItem(UniConfig.ITEM_TYPE type)
    {
        // Clears the existing cells first, so repeated calls for the same type rebuild the grid
        // rather than duplicate it.
        LogUtils.d(TAG, "InitItem ---> type = " + type);
        RemoveAllGo();
        m_currType = type;

        if(m_currType == UniConfig.ITEM_TYPE.DANCE)
        {
            LogUtils.d(TAG,"open dance tab......");
            //加载舞蹈动画
            GameObject robot = GameObject.FindGameObjectWithTag("Robot");
            if(robot != null)
            {
                ModelAnimation.ModelAnimator animator = robot.GetComponent<ModelAnimation.ModelAnimator>();
                // The flag is set only inside the Robot check, so the load is retried on a later
                // dance tab if no Robot object existed yet.
                if(!m_loadDanceFlag)
                {
                    animator.LoadDanceAnim();
                }
                m_loadDanceFlag = true;
            }
        }

        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        List < ItemInfo > itemInfoList = ItemInfoCacheUtils.GetInstance().GetItemInfosByType(uInfo.GetBotId(), (int)type);
        // List.Sort is not stable, so items with equal order values may come out in any relative
        // order.
        itemInfoList.Sort(delegate(ItemInfo x, ItemInfo y) {
            return x.order.CompareTo(y.order);
        });
        // GetParentByType returns null for types outside its six cases. The container is moved
        // back to its origin before it is filled.
        Transform p = GetParentByType(type);
        p.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        LogUtils.d(TAG,"p.parent.parent.name--->"+p.parent.parent.name);


        List<int> tmpList = new List<int>();
        UInfo ui = UASceneManager.self.GePelnetroDataCenter().GetUInfo();

        // On the gift tab, item 40102 is placed first when present and visible, and its bag count
        // is passed along.
        if (type == UniConfig.ITEM_TYPE.GIFT)
        {
            ItemInfo fuDai = GetItem(40102, itemInfoList);
            if (fuDai != null && fuDai.isVisible)
            {
                GameObject itemCell = InitRes(40102.ToString(), p);
                StoreItem storeCell = itemCell.GetComponent<StoreItem>();
                BagItemInfo bagItem = UInfoUtils.GetMyItemInfoById(40102);
                int count = 0;
                if (bagItem != null)
                {
                    count = bagItem.count;
                }
                storeCell.SetStoreItemInfo(fuDai, count);
                m_goList.Add(itemCell);
            }
        }

        foreach (ItemInfo info in itemInfoList)
        {
            LogUtils.d(TAG, "tmpI-->" + info);
            tmpList.Add(info.itemId);
        }

        // Items flagged by the three UInfoUtils checks and invisible items are skipped. An empty
        // adaptBotId fits every bot; otherwise the test is a substring match on the bot id's text,
        // so bot 12 passes with "12,15".
        for (int i=0; i<itemInfoList.Count; i++)
        {
            ItemInfo itemInfo = itemInfoList[i];
            BagItemInfo bagItem = UInfoUtils.GetMyItemInfoById(itemInfo.itemId);
            if (UInfoUtils.IsFuDai(itemInfo.itemId) || UInfoUtils.IsRose(itemInfo.itemId) || UInfoUtils.IsDanceShoe(itemInfo.itemId))
            {
                continue;
            }

            if (!itemInfo.isVisible)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(itemInfo.adaptBotId) && !itemInfo.adaptBotId.Contains(ui.GetBotId().ToString()))
            {
                continue;
            }

            GameObject itemCell = InitRes(itemInfo.itemId.ToString(), p);         
            StoreItem storeCell = itemCell.GetComponent<StoreItem>();
            storeCell.SetStoreItemInfo(itemInfo, 0);
            m_goList.Add(itemCell);
        }
    }

    private Transform GetParentByType(UniConfig.ITEM_TYPE type)
    {
        // Maps each tab type to its serialized container; unmatched types leave p null.
        Transform p = null;
        switch (type)
        {
            case UniConfig.ITEM_TYPE.ITEM:
                p = m_itemParent;
                break;
            case UniConfig.ITEM_TYPE.GIFT:
                p = m_giftParent;
                break;
            case UniConfig.ITEM_TYPE.DANCE:
                p = m_danceParent;
                break;
            case UniConfig.ITEM_TYPE.FUNCTION:
                p = m_funcParent;
                break;
            case UniConfig.ITEM_TYPE.SCENE:
                p = m_sceneParent;
                break;
            case UniConfig.ITEM_TYPE.EFFECT:
                p = m_effectParent;
                break;
            default:
                break;
        }
        return p;
    }

    private void RemoveAllGo()
    {
        for (int i = 0; i < m_goList.Count; i++)
        {
            // Destroy takes effect at the end of the frame, so the old cells still exist briefly
            // after this returns.
            Destroy(m_goList[i]);
        }
        m_goList.Clear();
        m_goList = new List<GameObject>();
    }

    //used for IKeventProcessor interface
    //touch panel out of the panel
    public bool OnKeyEvent()
    {
        // Deactivating the panel triggers OnDisable, which removes the listeners and the cells;
        // the two events restore touch input and report the shop as hidden.
        UniConfig.HasRolePanel = false;
        gameObject.SetActive(false);
        EventDispatcher.Instance.Dispatch("on_hide_touch", false);
        EventDispatcher.Instance.Dispatch("on_shop_show", false);
        return true;
    }
}
