/*
 * One role card in the detail panel, covering one bot's icon, its action buttons and its list of
 * abilities. SetRoleSwitchItemInfo stores the bot settings and picks the icon variant. It compares
 * the bot with the current user's bot to choose a LOCK, USING or UNUSED button state, then builds
 * one ability row per configured ability under m_contentParent. The switch, bind and buy handlers
 * each check network reachability first, then report a beacon event before acting. Ability rows
 * are kept in m_goList and destroyed when the card is disabled.
 */
using System.Collections.Generic;
using UniNetWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoleDetailItem : MonoBehaviour
{
    private const string TAG = "Unity--->RoleDetailItem";

    /// <summary>
    /// Parent transform that receives every ability row created by InitAbilityItem.
    /// </summary>
    [SerializeField] private Transform m_contentParent;
    [SerializeField] private Image m_RoleIcon;
    [SerializeField] private GameObject m_useSwitchBtn;
    [SerializeField] private GameObject m_goBindBtn;
    [SerializeField] private GameObject m_goBuyBtn;
    /// <summary>
    /// Receives the panel's outer ScrollRect through SetScrollRect, which RoleDetailPannel calls
    /// before SetRoleSwitchItemInfo.
    /// </summary>
    [SerializeField] private NestedScrollRect m_nestedScrollRect;
    [SerializeField] private GameObject m_scrollMask;

    /// <summary>
    /// Every ability row GameObject created by InitAbilityItem, so RemoveAllGo can destroy them; it
    /// is created in Awake, so rows cannot be added before Awake has run.
    /// </summary>
    private List<GameObject> m_goList;
    /// <summary>
    /// Set only by SetRoleSwitchItemInfo with non-null info; the click handlers, InitAbilityItem
    /// and UpdateButtonBg all read botId from it, so that call must come first.
    /// </summary>
    private BotSettingInfo m_BotInfo;
    private Material m_cacheMat;
    private bool m_hideFlag = false;

    void Awake()
    {
        m_goList = new List<GameObject>();
        m_cacheMat = m_RoleIcon.material;
    }

    void Start()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        // Rows are destroyed on disable and are not rebuilt on re-enable unless
        // SetRoleSwitchItemInfo or InitAbilityItem runs again.
        RemoveAllGo();
    }

    /// <summary>
    /// 上报灯塔
    /// </summary>
    /// <param name="eventId"></param>
    private void BeconReport(string eventId)
    {
        string fromPage = UniConfig.GetBeconSourcePage();

        // Every report uses the character page constant as the current page and the configured
        // source page as origin; only eventId differs per button.
        PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER, fromPage, string.Empty, eventId, null);
    }

    /// <summary>
    /// 点击切换角色按钮
    /// </summary>
    public void OnClickSwitchBtn()
    {
        LogUtils.d(TAG, "OnClickSwitchBtn invoke");
        // The reachability check comes before the report, so an offline click shows the toast and
        // sends no beacon event.
        if (!NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        BeconReport("press_to_switch");
        // Broadcasts "on_back_disable" with true just before the switch request for this card's
        // bot id is sent.
        EventDispatcher.Instance.Dispatch("on_back_disable", true);
        SwitchRobotManager.GetInstance().SendSwitchRequest(m_BotInfo.botId);
    }

    /// <summary>
    /// 点击绑定角色按钮
    /// </summary>
    public void OnClickGoBindBtn()
    {
        if (!NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        BeconReport("press_to_bond");

        LogUtils.d(TAG, "OnClickGoBindBtn invoke");
        PelneTroBridge.GetInstance().jumpToBindActvity();
    }

    /// <summary>
    /// 点击购买按钮
    /// </summary>
    public void OnClickGoBuyBtn()
    {
        LogUtils.d(TAG, "OnClickGoBuyBtn invoke");
        if (!NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        BeconReport("press_to_buy");

        // Default target kept for any bot id that none of the four branches below matches.
        string targetUrl = "https://shop.example";
        // Each of the four bot id constants selects its own detail page; any other id opens the
        // default page.
        if (m_BotInfo.botId == UniConfig.BOTID_NAKORURU)
        {
            targetUrl = "https://m.shop.example/detail?id=10849&ADTAG=vendor.app.avatarinfo";
        }
        else if (m_BotInfo.botId == UniConfig.BOTID_UKYO)
        {
            targetUrl = "https://m.shop.example/detail?id=10847&ADTAG=vendor.app.avatarinfo";
        }
        else if (m_BotInfo.botId == UniConfig.NVPU_DAJI)
        {
            targetUrl = "https://m.shop.example/detail?id=10023&ADTAG=vendor.app.avatarinfo";
        }
        else if (m_BotInfo.botId == UniConfig.TAIKONG_DAJI)
        {
            targetUrl = "https://m.shop.example/detail?id=9053&ADTAG=vendor.app.avatarinfo";
        }

        PelneTroBridge.GetInstance().jumpToPage(targetUrl);
    }

    /// <summary>
    /// 设置滚动条
    /// </summary>
    /// <param name="sr"></param>
    public void SetScrollRect(ScrollRect sr)
    {
        m_nestedScrollRect.SetScrollRect(sr);
    }

    /// <summary>
    /// 设置角色条目信息
    /// </summary>
    /// <param name="info"></param>
    public void SetRoleSwitchItemInfo(BotSettingInfo info)
    {
        if (null != info)
        {
            m_BotInfo = info;
            // If the data center has no user info, ihere stays false, so an active bot shows
            // UNUSED rather than USING.
            UInfo tmpInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            bool ihere = false;
            if (null != tmpInfo)
            {
                ihere = (tmpInfo.GetBotId() == m_BotInfo.botId);
            }

            // State selection: active and equal to the user's bot gives USING, active but
            // different gives UNUSED, inactive gives LOCK whatever ihere is. The second
            // GetResPngFullName flag is true only for inactive bots; the first flag is true here,
            // while RoleSwitchItem passes false.
            if (m_BotInfo.isActive)
            {
                string fullName = RoleUIManager.GetInstance().GetResPngFullName(true, false, m_BotInfo.resName);
                m_RoleIcon.sprite = Resources.Load<Sprite>(fullName);

                if (ihere)
                {
                    UpdateButtonStatus(UniConfig.ROLE_STATE.USING);
                }
                else
                {
                    UpdateButtonStatus(UniConfig.ROLE_STATE.UNUSED);
                }
            }
            else
            {
                string fullName = RoleUIManager.GetInstance().GetResPngFullName(true, true, m_BotInfo.resName);
                m_RoleIcon.sprite = Resources.Load<Sprite>(fullName);

                UpdateButtonStatus(UniConfig.ROLE_STATE.LOCK);
            }

            // Rows are appended to m_goList and do not replace earlier ones.
            InitAbilityItem();
        }
    }

    /// <summary>
    /// 初始化具体技能条目
    /// </summary>
    public void InitAbilityItem()
    {
        LogUtils.d(TAG, "InitAbilityItem invoke! m_BotInfo.botId = " + m_BotInfo.botId);

        // The loop below reads Count directly, so it expects a non-null list from RoleUIManager.
        List<AbilitySettingInfo> abilityInfoList = RoleUIManager.GetInstance().GetAilbityInfoByBotId(m_BotInfo.botId);

        // 获取技能列表
        for (int i = 0; i < abilityInfoList.Count; i++)
        {
            // Rows are named by index, "0", "1" and so on, in list order; each gets the bot id and
            // active flag.
            GameObject go = InitRes("" + i, m_contentParent);
            RoleAbilityItem item = go.GetComponent<RoleAbilityItem>();
            item.InitItem(abilityInfoList[i], m_BotInfo.botId, m_BotInfo.isActive);

            m_goList.Add(go);
        }

        // 若展心or乌曜，则添加特殊占位符
        if (m_BotInfo.botId == UniConfig.BOTID_UKYO || m_BotInfo.botId == UniConfig.BOTID_NAKORURU)
        {
            GameObject go = InitRes("" + abilityInfoList.Count, m_contentParent);
            RoleAbilityItem item = go.GetComponent<RoleAbilityItem>();

            AbilitySettingInfo info = new AbilitySettingInfo();
            info.id = 0;
            info.name = UniConfig.TEXT_ABILITY_MORE;
            item.InitItem(info, m_BotInfo.botId, m_BotInfo.isActive);

            m_goList.Add(go);
        }
    }

    /// <summary>
    /// 初始化资源文件
    /// </summary>
    /// <param name="goName"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    GameObject InitRes(string goName, Transform parent)
    {
        // After loading the prefab, the local transform is reset so each row sits at the parent's
        // origin with unit scale, whatever transform the parent has.
        GameObject obj = ResourceUtils.loadResouceLocal("roleAbilityItem", string.Empty, "GameObject") as GameObject;
        obj.transform.SetParent(parent.transform);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        obj.name = goName;

        return obj;
    }

    /// <summary>
    /// 删除所有预制件
    /// </summary>
    void RemoveAllGo()
    {
        for (int i = 0; i < m_goList.Count; i++)
        {
            // Destroy takes effect at the end of the frame, while the list is emptied right away.
            Destroy(m_goList[i]);
        }
        m_goList.Clear();

        m_goList = new List<GameObject>();
    }

    /// <summary>
    /// 更新按钮显示状态
    /// </summary>
    /// <param name="state"></param>
    void UpdateButtonStatus(UniConfig.ROLE_STATE state)
    {
        // LOCK hides the switch button and shows bind and buy. USING shows the switch button as
        // grey, non-clickable text. UNUSED shows it clickable with white text and a per-bot
        // background. Bind and buy are hidden in both of the last two states.
        switch (state)
        {
            case UniConfig.ROLE_STATE.LOCK:

                m_useSwitchBtn.gameObject.SetActive(false);
                m_goBindBtn.gameObject.SetActive(true);
                m_goBuyBtn.gameObject.SetActive(true);
                break;
            case UniConfig.ROLE_STATE.USING:

                m_useSwitchBtn.gameObject.SetActive(true);
                // Disabling the Button component stops clicks while the button stays visible.
                m_useSwitchBtn.GetComponent<Button>().enabled = false;
                // Looks up a child named exactly "Text" on the switch button to set its label.
                m_useSwitchBtn.transform.Find("Text").GetComponent<Text>().text = UniConfig.TEXT_ROLE_USING;
                m_useSwitchBtn.transform.Find("Text").GetComponent<Text>().color =
                    new Color32(127, 127, 127, 255); // 使用中文字灰色表示不可点击

                m_goBindBtn.gameObject.SetActive(false);
                m_goBuyBtn.gameObject.SetActive(false);
                break;
            case UniConfig.ROLE_STATE.UNUSED:

                m_useSwitchBtn.gameObject.SetActive(true);
                m_useSwitchBtn.GetComponent<Button>().enabled = true;
                m_useSwitchBtn.transform.Find("Text").GetComponent<Text>().text = UniConfig.TEXT_ROLE_UNUSED;
                m_useSwitchBtn.transform.Find("Text").GetComponent<Text>().color = Color.white;

                m_goBindBtn.gameObject.SetActive(false);
                m_goBuyBtn.gameObject.SetActive(false);

                // Only the UNUSED state swaps the background; USING leaves the sprite as it was.
                UpdateButtonBg(); // 更新按钮图片背景

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 更新按钮背景图片
    /// </summary>
    void UpdateButtonBg()
    {
        // Only four bot id constants have a background sprite; any other id leaves sp null, and
        // the current sprite is kept.
        Button btn = m_useSwitchBtn.GetComponent<Button>();

        Sprite sp = null;

        if (m_BotInfo.botId == UniConfig.BOTID_NAKORURU)
        {
            sp = Resources.Load<Sprite>("UI/role/btn_bg_ruru@2x");
        }
        else if (m_BotInfo.botId == UniConfig.BOTID_UKYO)
        {
            sp = Resources.Load<Sprite>("UI/role/btn_bg_ukyo@2x");
        }
        else if (m_BotInfo.botId == UniConfig.NVPU_DAJI)
        {
            sp = Resources.Load<Sprite>("UI/role/btn_bg_maid@2x");
        }
        else if (m_BotInfo.botId == UniConfig.TAIKONG_DAJI)
        {
            sp = Resources.Load<Sprite>("UI/role/btn_bg_starry@2x");
        }

        if (null != sp)
        {
            btn.image.sprite = sp;
        }
    }

    public void OnScrollRectValueChange(Vector2 v)
    {
    }

    public void OnScrollRectEndDrag(BaseEventData baseEventData)
    {
    }
}
