/*
 * One entry in the role switch list. It shows a bot's icon, with a locked variant for inactive
 * bots, and for active bots an ability red-point indicator. The indicator is refreshed by
 * "on_update_ability_red_point" events while the entry is enabled. Clicking the entry opens a
 * RoleDetailPannel under the object tagged "UICanvas" and records this bot's id in RoleUIManager.
 * The panel's SetCenter later reads that id to scroll to the matching card.
 */
using System.Collections;
using UniNetWork;
using UnityEngine;
using UnityEngine.UI;

public class RoleSwitchItem : MonoBehaviour
{
    private const string TAG = "Unity--->RoleSwitchItem";

    [SerializeField] private Image m_RoleIcon;
    [SerializeField] private Text m_RoleSubNameTxt;
    [SerializeField] private Image m_RoleRedPointIcon;

    private BotSettingInfo m_BotInfo;
    private Material m_cacheMat;

    private IEnumerator m_coroutine;

    void Awake()
    {
    }

    void Start()
    {
        m_cacheMat = m_RoleIcon.material;
    }

    void OnEnable()
    {
        InitEvent();
    }

    void OnDisable()
    {
        RemoveEvent();
    }

    /// <summary>
    /// 初始化事件
    /// </summary>
    void InitEvent()
    {
        // Added in OnEnable and removed in OnDisable with the same type arguments and handler, so
        // only enabled entries react.
        EventDispatcher.Instance.AddListener<int, int, string>("on_update_ability_red_point", OnUpdateAbilityRedPoint);
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    void RemoveEvent()
    {
        EventDispatcher.Instance.RemoveListener<int, int, string>("on_update_ability_red_point", OnUpdateAbilityRedPoint);
    }

    /// <summary>
    /// 技能红点更新，切换切换角色列表红点
    /// </summary>
    void OnUpdateAbilityRedPoint(int abilityId, int botId, string uId)
    {
        // The update is queued onto the main thread through Loom, because it touches Unity
        // objects.
        Loom.QueueOnMainThread(() =>
        {
            // Events for other bots, or for an inactive bot, leave the indicator unchanged.
            if (m_BotInfo.botId == botId && m_BotInfo.isActive)
            {
                bool hasRedPoint = UInfoUtils.CheckHasAbilityRedPointByBotId(botId);
                m_RoleRedPointIcon.gameObject.SetActive(hasRedPoint);
            }
        });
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
            LogUtils.d(TAG, "SetRoleSwitchItemInfo, botId = " + m_BotInfo.botId + ", isActive = " + m_BotInfo.isActive);

            if (m_BotInfo.isActive)
            {
                string fullName = RoleUIManager.GetInstance().GetResPngFullName(false, false, m_BotInfo.resName);
                m_RoleIcon.sprite = Resources.Load<Sprite>(fullName);

                // Only active bots set the red point; for an inactive bot the indicator keeps
                // whatever state it had.
                bool hasRedPoint = UInfoUtils.CheckHasAbilityRedPointByBotId(m_BotInfo.botId);
                m_RoleRedPointIcon.gameObject.SetActive(hasRedPoint);
            }
            else
            {
                string fullName = RoleUIManager.GetInstance().GetResPngFullName(false, true, m_BotInfo.resName);
                m_RoleIcon.sprite = Resources.Load<Sprite>(fullName);
            }
        }
    }

    IEnumerator LoadRoleIconFromUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }

        WWW www = new WWW(url);
        yield return www;

        if (null == www)
        {
            StopCoroutine(m_coroutine);
            yield break;
        }

        if (www.error != null)
        {
            StopCoroutine(m_coroutine);
            yield break;
        }

        m_RoleIcon.sprite = Sprite.Create(www.texture,
            new Rect(0f, 0f, www.texture.width, www.texture.height), 
            new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    public void OnClickRoleItem()
    {
        LogUtils.d(TAG, "OnClickRoleItem invoke");

        if (!NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }

        // 将技能界面挂载到canvas上
        GameObject go = GameObject.FindGameObjectWithTag("UICanvas");

        // The panel's own OnEnable runs its setup as soon as it is loaded; zeroing offsetMin and
        // offsetMax makes its edges match its anchors.
        GameObject pannel = ResourceUtils.loadResouceLocal("roleDetailPannel", string.Empty, "GameObject") as GameObject;
        pannel.transform.SetParent(go.transform);
        pannel.transform.localPosition = new Vector3(0, 0, 0);
        pannel.transform.localRotation = Quaternion.identity;
        pannel.transform.localScale = Vector3.one;

        RectTransform rt = pannel.GetComponent<RectTransform>();
        rt.anchoredPosition = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;

        // This is set after the panel is created. It still reaches the panel because SetCenter
        // waits a frame before reading the clicked bot id.
        RoleUIManager.GetInstance().SetClickBotId(m_BotInfo.botId);
    }
}
