/*
 * Extends the UI Toggle so each tab shows its on or off decorations and its panel according to
 * isOn. Turning a tab on sends a beacon report and dispatches on_switch_panel with the tab's item
 * type. An on_set_toggle event turns on the tab whose type matches and turns every other tab off.
 * A red point shows whether the shop tab for this type needs attention; it is rechecked on enable,
 * on account updates, and on red-point events for the same type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomToggle : Toggle
{
    private const string TAG = "xmk Unity--->CustomToggle ";

    [SerializeField]
    private GameObject m_panel;

    /// <summary>
    /// Identifies this tab in on_switch_panel, on_set_toggle and the red-point checks; its int
    /// value is what NeedToShowRedPointForShopTab receives.
    /// </summary>
    [SerializeField]
    private UniConfig.ITEM_TYPE m_type;

    [SerializeField]
    private Image m_redPoint;

    [SerializeField]
    private List<GameObject> m_onGo = new List<GameObject>();

    [SerializeField]
    private List<GameObject> m_offGo = new List<GameObject>();

    /// <summary>
    /// The base class flips isOn first, so ChangeState sees the new value.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        ChangeState(base.isOn);
    }

    void BeconReport(string eventId)
    {
        string sourcePageId = UniConfig.GetBeconSourcePage();
        PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER_STORE, sourcePageId, string.Empty, eventId, null);
    }

    /// <summary>
    /// Picks the beacon event id from this object's name; an unknown name gives an empty id, which
    /// is still reported.
    /// </summary>
    private string GetEvent(string toggleName)
    {
        string eventId = string.Empty;
        switch (name)
        {
            case "giftToggle":
                eventId = "check_presents";
                break;
            case "itemToggle":
                eventId = "check_tools";
                break;
            case "danceToggle":
                eventId = "check_dance";
                break;
            case "functionToggle":
                eventId = "check_function";
                break;
            default:
                break;
        }
        return eventId;
    }

    /// <summary>
    /// On objects follow pIsOn and off objects the opposite; reporting and dispatch happen only
    /// when turning on.
    /// </summary>
    public void ChangeState(bool pIsOn)
    {
        foreach (GameObject item in m_onGo)
        {
            item.SetActive(pIsOn);
        }
        foreach (GameObject item in m_offGo)
        {
            item.SetActive(!pIsOn);
        }

        m_panel.SetActive(pIsOn);

        if (pIsOn)
        {
            LogUtils.d(TAG, "--CustomToggle name--" + gameObject.name);
            BeconReport(GetEvent(gameObject.name));
            EventDispatcher.Instance.Dispatch<UniConfig.ITEM_TYPE>("on_switch_panel", m_type);
        }
    }

    void OnSetActiveToggle(UniConfig.ITEM_TYPE type)
    {
        if (m_type == type)
        {
            base.isOn = true;
        }
        else
        {
            base.isOn = false;
        }
        ChangeState(base.isOn);
    }

    /// <summary>
    /// Each enable starts with isOn false and both decoration lists hidden, so nothing shows until
    /// ChangeState runs. The listeners added here are removed in OnDisable.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        base.isOn = false;
        foreach (GameObject item in m_onGo)
        {
            item.SetActive(false);
        }
        foreach (GameObject item in m_offGo)
        {
            item.SetActive(false);
        }

        CheckToShowRedPoint();
        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_set_toggle", OnSetActiveToggle);
        EventDispatcher.Instance.AddListener<int, UniConfig.ITEM_TYPE, bool>("on_item_redpoint", OnRedPoint);
        EventDispatcher.Instance.AddListener("on_update_account_info", OnUpdateAccountInfo);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        foreach (GameObject item in m_onGo)
        {
            item.SetActive(false);
        }
        foreach (GameObject item in m_offGo)
        {
            item.SetActive(false);
        }

        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_set_toggle", OnSetActiveToggle);
        EventDispatcher.Instance.RemoveListener<int, UniConfig.ITEM_TYPE, bool>("on_item_redpoint", OnRedPoint);
        EventDispatcher.Instance.RemoveListener("on_update_account_info", OnUpdateAccountInfo);
    }

    private void OnUpdateAccountInfo()
    {
        CheckToShowRedPoint();
    }

    private void OnRedPoint(int item, UniConfig.ITEM_TYPE itemType, bool isShow)
    {
        if (m_type == itemType)
        {
            CheckToShowRedPoint();
        }
    }

    /// <summary>
    /// Deferred through Loom to the main thread; the red point is resized to 6 by 6 before being
    /// shown or hidden.
    /// </summary>
    private void CheckToShowRedPoint()
    {
        Loom.QueueOnMainThread(() =>
        {
            bool show = UInfoUtils.NeedToShowRedPointForShopTab((int)m_type);
            if (m_redPoint != null)
            {
                m_redPoint.rectTransform.sizeDelta = new Vector2(6, 6);
                m_redPoint.gameObject.SetActive(show);
            }
        });
    }
}
