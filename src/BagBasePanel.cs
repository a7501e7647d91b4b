/*
 * Base MonoBehaviour for a bag panel: while enabled it listens for panel-switch, panel-close and
 * key events, hides the scene UI, and rebuilds its item objects when the item type switches.
 * Enabling registers every listener. Disabling unregisters them and destroys the spawned objects
 * tracked in m_goList. Closing by key event, by the close event or by OnClickMask restores the
 * scene UI and touch, then destroys the panel's own GameObject, which runs the OnDisable cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BagBasePanel : MonoBehaviour, IKeventProcessor
{
    [SerializeField]
    private List<GameObject> m_toggleList;

    [SerializeField]
    private List<GameObject> m_panelList;

    /// <summary>
    /// Kept so the same WeakReference instance registered in OnEnable can be handed to
    /// RemoveKeyEventListener in OnDisable.
    /// </summary>
    private WeakReference m_wr;

    /// <summary>
    /// Objects spawned for the current item type. RemoveAllGo destroys every entry, so anything
    /// added here is owned by the panel.
    /// </summary>
    protected List<GameObject> m_goList;
    protected UniConfig.ITEM_TYPE m_currType;

    protected virtual void Awake()
    {
        m_goList = new List<GameObject>();
    }

    // Use this for initialization
    protected virtual void Start()
    {

    }

    protected virtual void OnEnable()
    {
        InitEvent();

        // A fresh WeakReference is made on each enable and replaces the previous one, which
        // OnDisable has already unregistered.
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);
        EventDispatcher.Instance.Dispatch<bool>("on_hide_scene_ui", true);
    }

    protected virtual void OnDisable()
    {
        RemoveEvent();
        RemoveAllGo();

        UASceneManager.self.RemoveKeyEventListener(m_wr);
    }

    protected virtual void InitEvent()
    {
        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_switch_panel", OnSwithPanel);
        EventDispatcher.Instance.AddListener("on_close_panel", OnClosePanel);
    }

    protected virtual void RemoveEvent()
    {
        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_switch_panel", OnSwithPanel);
        EventDispatcher.Instance.RemoveListener("on_close_panel", OnClosePanel);
    }

    protected virtual void OnClosePanel()
    {
        OnClickMask();
    }

    protected virtual void OnSwithPanel(UniConfig.ITEM_TYPE type)
    {
        InitItem(type);
    }

    protected virtual void RemoveAllGo()
    {
        for (int i = 0; i < m_goList.Count; i++)
        {
            Destroy(m_goList[i]);
        }

        m_goList.Clear();
        m_goList = new List<GameObject>();
    }

    /// <summary>
    /// Always returns true after closing the panel through OnClickMask.
    /// </summary>
    public bool OnKeyEvent()
    {
        OnClickMask();

        return true;
    }

    public virtual void OnClickMask()
    {
        EventDispatcher.Instance.Dispatch<bool>("on_hide_scene_ui", false);
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch", false);
        // DestroyImmediate runs OnDisable at once, so the listeners and spawned objects are
        // removed before this method returns.
        DestroyImmediate(gameObject);
    }

    public virtual void InitItem(UniConfig.ITEM_TYPE type)
    {
        // Each switch starts from an empty m_goList, because this destroys the objects created for
        // the previous type.
        RemoveAllGo();
    }

    protected virtual ItemInfo GetItem(int itemId, List<ItemInfo> itemList)
    {
        // Linear search that returns the first entry with a matching itemId, or null when none
        // matches or the list is empty.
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

    protected virtual GameObject InitRes(string goName, Transform parent)
    {
        // Every call loads the same bagItem resource; goName only sets the name. The result is not
        // added to m_goList here, so RemoveAllGo destroys it only if the caller adds it.
        GameObject goItem = (GameObject)ResourceUtils.loadResouceLocal("bagItem", string.Empty, "GameObject");
        goItem.transform.SetParent(parent.transform);
        goItem.transform.localPosition = new Vector3(0, 0, 0);
        goItem.transform.localRotation = Quaternion.identity;
        goItem.transform.localScale = Vector3.one;
        goItem.name = goName;
        return goItem;
    }

    public void ChangeState(bool pIsOn)
    {
        // Each panel's visibility follows the isOn of the toggle at the same index, so the two
        // lists are paired by position and m_panelList needs at least as many entries as
        // m_toggleList.
        for (int i = 0; i < m_toggleList.Count; i++)
        {
            if (m_toggleList[i].GetComponent<Toggle>().isOn)
            {
                m_panelList[i].SetActive(true);
            }
            else
            {
                m_panelList[i].SetActive(false);
            }
        }
    }
}
