/*
 * Keeps one Toggle's on and off object lists and its red dot in step with its state for one item
 * type. On enable it applies the current state, checks the red dot, broadcasts "on_toggle_state"
 * and subscribes to "on_item_redpoint"; on disable it unsubscribes. ChangeState shows one list and
 * hides the other, and when the toggle is on it asks for the panel of m_type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Toggle按钮通用逻辑
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ToggleUI : MonoBehaviour
{
    [SerializeField]
    private UniConfig.ITEM_TYPE m_type;

    private Toggle m_toggle;

    [SerializeField]
    private Image m_redPoint;    //红点

    [SerializeField]
    private List<GameObject> m_onGo = new List<GameObject>(); //toggle打开状态下需要显示的元素
    [SerializeField]
    private List<GameObject> m_offGo = new List<GameObject>(); //toggle关闭状态下需要显示的元素

    /// <summary>
    /// Caches the Toggle that RequireComponent guarantees, before OnEnable reads isOn.
    /// </summary>
    private void Awake()
    {
        m_toggle = GetComponent<Toggle>();
    }

    private void Start()
    {

    }

    void OnEnable()
    {
        // Because ChangeState dispatches "on_switch_panel" when the toggle is on, enabling an
        // already-on toggle also switches the panel.
        ChangeState(m_toggle.isOn);
        CheckToShowRedPoint();

        EventDispatcher.Instance.Dispatch<bool, UniConfig.ITEM_TYPE>("on_toggle_state", m_toggle.isOn, m_type);
        EventDispatcher.Instance.AddListener<int, UniConfig.ITEM_TYPE, bool>("on_item_redpoint", OnRedPoint);
    }

    void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener<int, UniConfig.ITEM_TYPE, bool>("on_item_redpoint", OnRedPoint);
    }
    /// <summary>
    /// 切换状态时的通用样式，注：toggle具体状态的逻辑需要另外的scirpt考虑
    /// </summary>
    /// <param name="pIsOn"></param>
    public void ChangeState(bool pIsOn)
    {
        foreach (GameObject go in m_onGo)
        {
            go.SetActive(pIsOn);
        }

        foreach (GameObject go in m_offGo)
        {
            go.SetActive(!pIsOn);
        }

        if (pIsOn)
        {
            EventDispatcher.Instance.Dispatch<UniConfig.ITEM_TYPE>("on_switch_panel", m_type);
        }

    }

    /// <summary>
    /// The item id and isShow arguments are ignored; the dot is recomputed from UInfoUtils whenever
    /// the item type matches.
    /// </summary>
    void OnRedPoint(int item, UniConfig.ITEM_TYPE itemType, bool isShow)
    {
        if (m_type == itemType)
        {
            CheckToShowRedPoint();

        }
    }

    private void CheckToShowRedPoint()
    {
        // The check and the SetActive call run in the callback queued through
        // Loom.QueueOnMainThread, not during this call.
        Loom.QueueOnMainThread(() =>
        {
            bool flag = false;

            //特效和场景由服务器判断
            if (m_type == UniConfig.ITEM_TYPE.EFFECT || m_type == UniConfig.ITEM_TYPE.SCENE)
            {
                flag = UInfoUtils.NeedToShowRedPointForTexiao((int)m_type);
            }
                //物品的活动由读取本地判断
            else
            {
                flag = UInfoUtils.NeedToShowRedPointForWupin((int)m_type);
            }

            // The dot is resized to 6×6 every time before it is shown or hidden.
            if (m_redPoint != null)
            {
                ((Graphic)m_redPoint).rectTransform.sizeDelta = new Vector2(6f, 6f);
                m_redPoint.gameObject.SetActive(flag);
            }
        });
    }
}
