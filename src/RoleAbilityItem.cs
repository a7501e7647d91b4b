/*
 * Shows one ability tile for a bot. InitItem stores the ability settings, bot id and the bot's
 * active flag. It then sets the name and icon: a bundled "more" sprite for id 0, otherwise a
 * sprite downloaded from the settings URL. It also looks up the matching store item and calls
 * InitRes to gray or restore the icon. Ownership is rechecked through UInfo.HasItem each time.
 * Clicking opens a preview panel, which for an active bot can buy the missing item with score.
 * Listeners attached while enabled hide the red point and refresh the icon after a purchase,
 * queued onto the main thread through Loom.
 */
using ASR;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class RoleAbilityItem : MonoBehaviour {

	private const string TAG = "Unity--->RoleAbilityItem";

	#region UI Variables

	[SerializeField] private Image m_AbilityIcon;
	[SerializeField] private Text m_AbilityName;
	[SerializeField] private Image m_AbilityRedPointIcon;

	#endregion

    /// <summary>
    /// Null until InitItem runs. The event handlers read its id unchecked, so InitItem must run
    /// before those events reach an enabled tile.
    /// </summary>
    private AbilitySettingInfo m_abilitySettingInfo = null;
    Material m_cacheMat;
    int m_botId;
    bool m_isActive;
    /// <summary>
    /// Store item matched by bot and ability id. It can stay null when RoleUIManager has none, and
    /// then the tile counts as not owned.
    /// </summary>
    ItemInfo m_item = null;
    List<ItemInfo> m_allItemList = null;
    IEnumerator m_coroutine;

    void Start()
    {
        m_cacheMat = m_AbilityIcon.material;
    }

    void OnEnable()
    {
        InitEvent();
    }

    void OnDisable()
    {
        RemoveEvent();
    }

    private void InitEvent()
    {
        //更新未激活能力红点显示
        EventDispatcher.Instance.AddListener<int, int, string>("on_update_ability_red_point", OnUpdateAbilityRedPoint);
        //购买了技能
        EventDispatcher.Instance.AddListener<int, jce.AvataUserIncome>("on_buy_prop", OnBuyProp);
    }

    private void RemoveEvent()
    {
        //更新未激活能力红点显示
        EventDispatcher.Instance.RemoveListener<int, int, string>("on_update_ability_red_point", OnUpdateAbilityRedPoint);
        EventDispatcher.Instance.RemoveListener<int, jce.AvataUserIncome>("on_buy_prop", OnBuyProp);
    }

    private void OnUpdateAbilityRedPoint(int abilityId, int botId, string uId)
    {
        // Work is queued onto the main thread through Loom, where Unity objects can be changed.
        // Only the tile matching both ability id and bot id hides its dot.
        Loom.QueueOnMainThread(() => {
            if (abilityId == m_abilitySettingInfo.id && botId == m_botId)
            {
                m_AbilityRedPointIcon.gameObject.SetActive(false);
            }
        });
    }

    private void OnBuyProp(int itemId, jce.AvataUserIncome aui)
    {
        // A purchase of this tile's item re-runs InitRes, which restores the icon once UInfo
        // reports the item as owned. Purchases of other items only log.
        Loom.QueueOnMainThread(() => {
            if (LogUtils.EnableLog && m_item != null)
            {
                LogUtils.d(TAG, "OnBuyProp---> itemId = " + itemId + ", m_item.itemId = " + m_item.itemId + ", m_isActive = " + m_isActive);
            }
            if (m_item != null && m_item.itemId == itemId)
            {
                InitRes();
            }
            else if(LogUtils.EnableLog)
            {
                LogUtils.w(TAG, "OnBuyProp---> m_item = null, m_isActive = " + m_isActive);
            }
        });
    }
    public void OnClickAbilityItem()
    {
        LogUtils.d(TAG, "OnClickAbilityItem invoke.");
        // Id 0 is the "more" tile and only shows a toast.
        if (m_abilitySettingInfo!= null && m_abilitySettingInfo.id == 0)
        {
            PelneTroBridge.GetInstance().showToastShort(UniConfig.ABILITY_MORE);
            return;
        }
        // Owned item: the red point is saved and the ability preview opens with m_isActive. Not
        // owned with an active bot: a buy preview opens. Not owned with an inactive bot: the
        // ability preview opens with false.
        bool hasItem = CheckAbilityItemStatus();
        LogUtils.d(TAG, "OnClickAbilityItem hasItem = " + hasItem);
        if (!hasItem)
        {
            // The early returns on a null setting or item run whether or not logging is enabled.
            if (LogUtils.EnableLog || m_abilitySettingInfo == null || m_item == null)
            {
                if (m_abilitySettingInfo != null)
                {
                    LogUtils.d(TAG, "m_abilitySettingInfo = " + m_abilitySettingInfo.ToString());
                }
                else
                {
                    LogUtils.e(TAG, "m_abilitySettingInfo = null");
                    return;
                }
                if (m_item != null)
                {
                    LogUtils.d(TAG, "m_item = " + m_item.ToString());
                }
                else
                {
                    LogUtils.e(TAG, "m_item = null");
                    return;
                }
            }
            if (m_isActive)
            {
                // With intimacy 120 and needIntimacy 100, isStudy is true and the panel shows the
                // item's score as the price. With 80, it shows 100 as the intimacy needed and the
                // button only toasts.
                long bi = UInfoUtils.GetIntimacy();
                bool isStudy = false;
                if (bi >= m_item.needIntimacy)
                {
                    isStudy = true;
                }
                LogUtils.d(TAG, "selfIntimacy = " + bi + ", needIntimacy = " + m_item.needIntimacy + ", isStudy = " + isStudy);
                UIManager.GetInstance().ShowPreviewPanel(
                    m_abilitySettingInfo.detaillUrl,
                    m_abilitySettingInfo.name,
                    m_abilitySettingInfo.desc,
                    m_abilitySettingInfo.condition,
                    isStudy ? m_item.score.ToString() : m_item.needIntimacy.ToString(),
                    isStudy,
                    "触发方式：主人可以这么说",
                    delegate (GameObject view) {
                        if (isStudy)
                        {
                            //目前仅需判定积分能否购买
                            long score = UInfoUtils.GetScore();
                            // The request is sent and the preview destroyed right away. The icon
                            // refreshes later when on_buy_prop arrives. int.Parse throws if
                            // applyRole is not an integer string.
                            if (score >= m_item.score)
                            {
                                LogUtils.d(TAG, "exec buy op, itemId = " + m_item.itemId + ", score = " + m_item.score + ", name = " + m_item.name);
                                //执行学习操作
                                StoreUIManager.GetInstance().SendBuyAbilityRequest(int.Parse(m_abilitySettingInfo.applyRole), m_item.itemId, 1, m_item.score, m_item.name);
                                //销毁预览界面等待后台数据返回
                                GameObject.Destroy(view);
                            }
                            else
                            {
                                PelneTroBridge.GetInstance().showToastLong("积分不足，不能学习该技能");
                            }
                            LogUtils.d(TAG, "selfScore = " + score + ", score = " + m_item.score);
                        }
                        else
                        {
                            PelneTroBridge.GetInstance().showToastLong("亲密度达到" + m_item.needIntimacy.ToString() + "，才能学习该技能");
                        }
                    },
                    null, null,
                    m_botId);
            }
            else
            {
                UIManager.GetInstance().ShowAbilityPreviewPanel(
                    m_abilitySettingInfo.detaillUrl,
                    m_abilitySettingInfo.name,
                    m_abilitySettingInfo.desc,
                    m_abilitySettingInfo.condition, 
                    null,null,
                    m_botId,
                    false);
            }
        }
        else
        {
            UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            if (uInfo != null)
            {
                // Records the red point for this ability, bot and user before the preview opens.
                // This is skipped when no UInfo is available.
                AbilityRedPointCacheUtils.GetInstance().SaveAbilityRedPoint(m_abilitySettingInfo.id, m_botId, uInfo.GetUid());
            }
            LogUtils.d(TAG, "m_isActive--->" + m_isActive);
            UIManager.GetInstance().ShowAbilityPreviewPanel(
                    m_abilitySettingInfo.detaillUrl,
                    m_abilitySettingInfo.name,
                    m_abilitySettingInfo.desc,
                    m_abilitySettingInfo.condition, 
                    null, null,
                    m_botId,
                    m_isActive);
        }
    }

    public void InitItem(AbilitySettingInfo abilitySettingInfo,int botId, bool isActive)
    {
        // Must run before the tile is clicked or receives events. For id 0 with a bot that is
        // neither UKYO nor NAKORURU, the icon sprite is left unchanged.
        m_isActive = isActive;
        m_botId = botId;
		m_abilitySettingInfo = abilitySettingInfo;
		m_AbilityName.text = m_abilitySettingInfo.name;
        if (m_abilitySettingInfo.id == 0)
        {
            if (botId == UniConfig.BOTID_UKYO)
            {
                m_AbilityIcon.sprite = Resources.Load<Sprite>("UI/role/skil_ukyo_more@3x");
            }else if(botId == UniConfig.BOTID_NAKORURU)
            {
                m_AbilityIcon.sprite = Resources.Load<Sprite>("UI/role/skill_nakoruru_more@3x");
            }
        }
        else
        {
            // The download runs as a coroutine, so the sprite appears a frame or more later.
            // Graying below is applied through the material and does not wait for it.
            m_coroutine = LoadAbilityIconFromUrl(m_abilitySettingInfo.url);
            StartCoroutine(m_coroutine);
        }
        // The item lookup happens after the icon request starts. InitRes then decides the gray
        // state from the item and the active flag.
        m_item = RoleUIManager.GetInstance().GetItem(m_botId, m_abilitySettingInfo.id);
        if (m_item == null)
        {
            LogUtils.w(TAG, "m_botId = " + m_botId + ", abilityid = " + m_abilitySettingInfo.id +", but GetItem is null!!!");
        }
        InitRes();
    }

    /// <summary>
    /// 检查自己是否有该能力技能
    /// </summary>
    /// <returns></returns>
    private bool CheckAbilityItemStatus()
    {
        // Returns false when m_item is null without asking UInfo.
        bool hasItem = false;
        UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        if (m_item != null)
        {
            hasItem = uInfo.HasItem(m_item.itemId);
        }
        return hasItem;
    }

    private void InitRes()
    {
        // Inactive bot: the icon is always gray. Active and owned: the material is cleared and the
        // red point follows UInfoUtils. Active, not owned and id not 0: gray. Active, not owned
        // and id 0: the material is left as is. Each gray case builds a new material.
        bool hasItem = CheckAbilityItemStatus();

        if (m_isActive)
        {
            if (hasItem)
            {
                m_AbilityIcon.material = null;
                bool redFlag = UInfoUtils.NeedToShowAbilityRedPointByBotId(m_botId, m_abilitySettingInfo.id);
                m_AbilityRedPointIcon.gameObject.SetActive(redFlag);
                if (LogUtils.EnableLog)
                {
                    LogUtils.i(TAG, "hasItem, activie this icon! m_botId = " + m_botId + ", itemId = " + (m_item != null?m_item.itemId + "":"null") + ", m_abilitySettingInfo.id = " + m_abilitySettingInfo.id + ", redFlag = " + redFlag);
                }
            }
            else
            {
                if (m_abilitySettingInfo.id != 0)
                {
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d(TAG, "active bot ---> but do not has this item, exec gray! m_botId = " + m_botId + ", itemId = " + (m_item != null ? m_item.itemId + "" : "null") + ", m_abilitySettingInfo.id = " + m_abilitySettingInfo.id);
                    }
                    m_AbilityIcon.material = new Material(Shader.Find("UI/Gray"));
                }
            }
        }
        else
        {
            if (LogUtils.EnableLog)
            {
                LogUtils.w(TAG, "dis active bot ---> exec gray! m_botId = " + m_botId + ", itemId = " + (m_item != null ? m_item.itemId + "" : "null") + ", m_abilitySettingInfo.id = " + m_abilitySettingInfo.id);
            }
            m_AbilityIcon.material = new Material(Shader.Find("UI/Gray"));
        }
    }
    
    private IEnumerator LoadAbilityIconFromUrl(string url)
    {
        // A null or empty URL leaves the current sprite in place.
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }

        WWW www = new WWW(url);
        yield return www;
        
        if (www == null)
        {
            StopCoroutine(m_coroutine);
            yield break;
        }
        
        // On a download error the coroutine ends without changing the sprite.
        if (www.error != null)
        {
            StopCoroutine(m_coroutine);
            yield break;
        }
        
        // The sprite covers the whole downloaded texture with a centred pivot.
        m_AbilityIcon.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
    }
}
