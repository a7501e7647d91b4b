/*
 * Drives one cell of the store grid. SetStoreItemInfo fills its price, name, badges and icon from
 * an ItemInfo, the player's bag and the player's intimacy. OnClickStoreItem later reads the same
 * cached item id, item and lock flag to choose a detail, preview, intimacy or buy panel. The icon
 * arrives asynchronously through LoadIcon. While the cell is enabled, an account-info event keeps
 * the weekly limit label current. A click saves a red point record, so the next SetStoreItemInfo
 * keeps the new badge and red point hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class StoreItem : MonoBehaviour
{
    private readonly string TAG = "obralin---unity----StoreItem ";

    [SerializeField] private Image m_isNew;
    [SerializeField] private Text m_scoreTxt;
    [SerializeField] private Image m_icon;
    [SerializeField] private Text m_name;
    [SerializeField] private GameObject m_scoreGo;
    [SerializeField] private Text m_limitTime;
    [SerializeField] private Image m_lock;

    [SerializeField] private Image m_redPoint;

    [SerializeField] private GameObject m_hadGo;

    /// <summary>
    /// Set only by SetStoreItemInfo; the click handler, LoadIcon and the account-info refresh all
    /// read it, so SetStoreItemInfo must run before any of them.
    /// </summary>
    private int m_itemId;
    private ItemInfo m_item;

    /// <summary>
    /// True when the player's intimacy was below the item's needIntimacy at the last
    /// SetStoreItemInfo; OnClickStoreItem uses it to route to the intimacy panel instead of buying.
    /// </summary>
    private bool m_isLock = false;

    void Start()
    {
        LogUtils.d(TAG, "-----Start----");
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so only enabled cells react to account updates.
        EventDispatcher.Instance.AddListener("on_update_account_info", OnUpdateAccountInfo);
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("on_update_account_info", OnUpdateAccountInfo);
    }

    private void OnItemRedPoint(int itemId, UniConfig.ITEM_TYPE type, bool isShow)
    {
        if (itemId == this.m_itemId)
        {
            m_redPoint.gameObject.SetActive(isShow);
        }
    }

    private void OnUpdateAccountInfo()
    {
        // Queued to the main thread because Unity UI may only be touched there; the Unity null
        // checks cover a cell destroyed before the queued action runs. This path only ever shows
        // the label and never hides it.
        Loom.QueueOnMainThread(() =>
        {
            if (UInfoUtils.IsFuDai(m_itemId) && m_limitTime && m_limitTime.gameObject)
            {
                m_limitTime.gameObject.SetActive(true);
                m_limitTime.text = "本周限购" + UInfoUtils.GetFuDaiCount() + "/" + UInfoUtils.GetFuDaiTotalCount();
            }
        });
    }

    public void SetStoreItemInfo(ItemInfo i, int count)
    {
        LogUtils.d(TAG, "---SetStoreItemInfo--"+i.itemId);
        BagItemInfo bagItem = UInfoUtils.GetMyItemInfoById(i.itemId);
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        m_scoreTxt.text = i.score + string.Empty;
        m_itemId = i.itemId;
        m_item = i;
        // Becomes true once OnClickStoreItem has saved a record for this item, user and type with
        // the same final argument; it suppresses both the new badge and the red point.
        bool hasClick = ItemRedPointCacheUtils.GetInstance().HasRedPointRecord(m_itemId, UInfoUtils.GetUid(), m_item.type, 3);
        bool isDefaultScene = CheckIsDefaultScene(i.adaptSceneIds);
        if ((bagItem != null && bagItem.count > 0) || isDefaultScene)   //拥有道具或场景是当前场景
        {
            // int.Parse throws on a type string that is not an integer. Owned type 4 items keep
            // showing their price, while other owned items show the owned marker instead.
            if (int.Parse(m_item.type) == 4)
            {
                m_hadGo.SetActive(false);
                m_scoreGo.SetActive(true);
            }
            else
            {
                m_hadGo.SetActive(true);
                m_scoreGo.SetActive(false);
            }
            m_isNew.gameObject.SetActive(false);
        }
        else
        {
            // Not owned, but still shown as owned when the item is the default for the player's
            // current scene.
            if (UInfoUtils.IsDefaultScene(i.itemId, uInfo.GetSceneId()))
            {
                m_hadGo.SetActive(true);
            }
            else
            {
                m_hadGo.SetActive(false);
            }
            m_isNew.gameObject.SetActive(i.isNew && !hasClick);
            // A score of zero or below hides the price object entirely.
            if (i.score <= 0)
            {
                m_scoreGo.SetActive(false);
            }
            else
            {
                m_scoreGo.SetActive(true);
            }
        }
        if (UInfoUtils.IsFuDai(i.itemId))
        {
            m_limitTime.gameObject.SetActive(true);
            m_limitTime.text = "本周限购" + UInfoUtils.GetFuDaiCount()+"/"+ UInfoUtils.GetFuDaiTotalCount();
        }
        else
        {
            m_limitTime.gameObject.SetActive(false);
        }
        if (UInfoUtils.IsRose(i.itemId))//玫瑰
        {
            m_name.text = i.name;
        }
        else {
            m_name.text = i.name;
        }
        // Three cases. Intimacy below the requirement locks the cell and leaves the red point as
        // it was. A zero requirement unlocks it and hides the red point. Otherwise the item is
        // unlocked and shows the red point until clicked. Example: needIntimacy 50 with intimacy
        // 30 locks the cell; with intimacy 60 and no saved click, the red point appears.
        if (uInfo.GetIntimacy() < i.needIntimacy) //锁
        {
            m_isLock = true;
            m_lock.gameObject.SetActive(true);
        }
        else if (i.needIntimacy == 0)
        {
            m_lock.gameObject.SetActive(false);
            m_isLock = false;
            if (m_redPoint != null)
            {
                m_redPoint.gameObject.SetActive(false);
            }
        }
        else
        {
            m_lock.gameObject.SetActive(false);
            m_isLock = false;
            if (!hasClick)
            {
                if (m_redPoint != null)
                {
                    m_redPoint.gameObject.SetActive(true);
                }
            } else
            {
                if (m_redPoint != null)
                {
                    m_redPoint.gameObject.SetActive(false);
                }
            }
        }
        // Runs last so it overrides the earlier price choice: a locked item hides its price, but
        // only when the price object is currently active in the hierarchy.
        if(m_scoreGo.activeSelf && m_scoreGo.activeInHierarchy)
        {
            m_scoreGo.gameObject.SetActive(!m_isLock);
        }
        // Called after m_itemId is set, because LoadIcon builds its path and asset names from it.
        LoadIcon();
    }

    /// <summary>
    /// Returns true only when the current bot is one of four specific bots and sceneId contains
    /// that bot's scene constant as an ordinal substring. sceneId is read only when the bot
    /// matches, but it must then be non-null.
    /// </summary>
    private bool CheckIsDefaultScene(string sceneId)
    {
        bool b = false;
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        int curbotId = uInfo.GetBotId();
        if (curbotId == UniConfig.TAIKONG_DAJI && sceneId.IndexOf(UniConfig.SCENE_DAJI_TAIKONG, StringComparison.Ordinal) != -1)
        {
            b = true;
        }
        if (curbotId == UniConfig.NVPU_DAJI && sceneId.IndexOf(UniConfig.SCENE_DAJI_NVPU, StringComparison.Ordinal) != -1)
        {
            b = true;
        }
        if (curbotId == UniConfig.BOTID_UKYO && sceneId.IndexOf(UniConfig.SCENE_JYJ, StringComparison.Ordinal) != -1)
        {
            b = true;
        }
        if (curbotId == UniConfig.BOTID_NAKORURU && sceneId.IndexOf(UniConfig.SCENE_NKLL, StringComparison.Ordinal) != -1)
        {
            b = true;
        }
        return b;
    }

    public void OnClickStoreItem()
    {
        // Checks run in priority order and each match returns. No bound robot or no network shows
        // a toast. Desktop DaJi items open a detail panel and type 4 items open the buy panel.
        // Owned or default-scene items open a preview, locked items open the intimacy panel, and
        // anything left opens the buy panel.
        if (!UInfoUtils.HasBindRobot())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.ERROR_NO_ROBOT);
            return;
        }
        if (!UniNetWork.NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        if (UInfoUtils.IsDesktopDaJi(m_itemId))
        {
            // Touch input is hidden while the detail panel is up; the panel's close callback
            // restores it and destroys the panel.
            EventDispatcher.Instance.Dispatch("on_hide_touch", true);
            UIManager.GetInstance().ShowDetailPanel(m_itemId.ToString(), m_item.score.ToString(), m_item.description, "敬请期待", (view) =>
            {
                EventDispatcher.Instance.Dispatch("on_hide_touch", false);
                GameObject.Destroy(view);
            });
            return;
        }
        
        // Every click past the first three checks marks the item as seen, even one that ends in a
        // preview. The saved record is what HasRedPointRecord reads next time, and the event lets
        // other listeners clear their own red points.
        m_redPoint.gameObject.SetActive(false);
        m_isNew.gameObject.SetActive(false);
        ItemRedPointCacheUtils.GetInstance().SaveItemRedPoint(m_itemId, UInfoUtils.GetUid(), int.Parse(m_item.type).ToString(), 3);
        EventDispatcher.Instance.Dispatch("on_item_redpoint", m_itemId, (UniConfig.ITEM_TYPE)int.Parse(m_item.type), false);
        LogUtils.d(TAG, "--OnClickStoreItem--" + m_itemId);
        BagItemInfo bagItemInfo = UInfoUtils.GetMyItemInfoById(m_itemId);
        if (bagItemInfo != null)
            LogUtils.d(TAG, bagItemInfo.ToString());

        bool isDefaultScene = CheckIsDefaultScene(m_item.adaptSceneIds);

        if (int.Parse(m_item.type) == 4)   //只有技能可以继续购买，其他都是已拥有的
        {
            // The confirm callback reports the event and sends a one-unit purchase at the listed
            // score; only the cancel callback destroys the panel.
            UIManager.GetInstance().ShowBuyPanel(m_itemId.ToString(), m_item.score.ToString(), m_item.description, (view) =>
            {
                BeconReport("buy_product");
                StoreUIManager.GetInstance().SendBuyRequest(m_itemId, 1, m_item.score, m_item.name);
            }, (view) =>
            {
                GameObject.Destroy(view);
            });
            return;
        }

        if ((bagItemInfo != null && bagItemInfo.count > 0) || isDefaultScene)
        {
            UIManager.GetInstance().ShowItemPreviewPanel(m_itemId.ToString(), m_item.name, m_item.description, (view) =>
            {
                GameObject.Destroy(view);
            });
            return;
        }

        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();

        if (UInfoUtils.IsDefaultScene(m_item.itemId, uInfo.GetSceneId()))
        {
            UIManager.GetInstance().ShowItemPreviewPanel(m_itemId.ToString(), m_item.name, m_item.description, (view) =>
            {
                GameObject.Destroy(view);
            });
            return;
        }
   
        // The intimacy panel's confirm callback does nothing; only cancel destroys it.
        if (m_isLock)    
        {
            string tips = "亲密度达到           ，才能使\n用积分购买“" + m_item.name + "”";
            UIManager.GetInstance().ShowNeedIntimacyPanel(m_itemId.ToString(), m_item.needIntimacy.ToString(), m_item.needIntimacy.ToString(), tips, (view) =>
            {

            }, (view) =>
            {
                GameObject.Destroy(view);
            });
            return;
        }

        LogUtils.d(TAG, "=ShowBuyPanel=m_itemId====" + m_itemId + ", name--->" + m_item.name);
        UIManager.GetInstance().ShowBuyPanel(m_itemId.ToString(), m_item.score.ToString(), m_item.description, (view) =>
        {
            BeconReport("buy_product");
            StoreUIManager.GetInstance().SendBuyRequest(m_itemId, 1, m_item.score, m_item.name);
        },(view) =>
        {
            GameObject.Destroy(view);
        });
    }

    private void LoadIcon()
    {
        // Looks for a file named by the item id under the current avatar's resource folder; paths
        // carrying the streaming-assets flag skip the File.Exists check. Example: item 123
        // requests asset name "123_icon" under key "123".
        AvatarInfo avaInfo = UASceneManager.self.GetCurAvatarInfo();
        string resPath = ResourceUtils.GetResPathStr(avaInfo.botId, avaInfo.avcVersion);
        string path = resPath + "/" + m_itemId.ToString();
        if (!path.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(path))
        {
            LogUtils.e(TAG, "-item icon->"+path + " is not exist......");
            return;
        }
        AssetManager.Instance.LoadAsset(m_itemId.ToString(), m_itemId.ToString()+"_icon", resPath, typeof(Sprite), (spriteObj) => {
            LogUtils.d(TAG, "load img finish");
            for (int i = 0; i < spriteObj.Length; i++)
            {
                // Matches by name because the loader hands back an array; m_icon is tested because
                // the cell may be destroyed before loading finishes.
                if (String.Equals(m_itemId.ToString()+"_icon", spriteObj[i].name) && m_icon && spriteObj[i] != null)
                {
                    m_icon.sprite = (spriteObj[i] as Sprite);
                }
            }
        }, null, true);
    }

    private void BeconReport(string eventId)
    {
        // Reports under the character store page constant together with the current source page.
        string pageType = UniConfig.GetBeconSourcePage();
        PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER_STORE, pageType, string.Empty, eventId, null);
    }
}
