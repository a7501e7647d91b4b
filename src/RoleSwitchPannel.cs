/*
 * List panel that creates one RoleSwitchItem per bot from RoleUIManager's sorted list.
 * UniConfig.HasRolePanel is true while the panel is enabled. "on_hide_touch" is dispatched as true
 * on Start and as false when the panel is closed through Destroy. Closing by the exit button or by
 * a key event clears the ability red-point cache, then destroys the GameObject at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleSwitchPannel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "Unity--->RoleSwitchPannel";

    private List<GameObject> m_goList;
    private WeakReference m_wr;

    [SerializeField] private Transform m_contentParent;

    void Awake()
    {
        m_goList = new List<GameObject>();
    }

    void Start()
    {
        // Paired with the false dispatch in Destroy, not in OnDisable.
        EventDispatcher.Instance.Dispatch("on_hide_touch", true);
    }

    void OnEnable()
    {
        // Set while enabled and reset in OnDisable.
        UniConfig.HasRolePanel = true;

        LogUtils.d(TAG, "OnEnable invoke");

        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        InitItem();
    }

    void OnDisable()
    {
        UniConfig.HasRolePanel = false;

        RemoveAllGo();
        UASceneManager.self.RemoveKeyEventListener(m_wr);
    }

    /// <summary>
    /// 退出按钮
    /// </summary>
    public void OnClickExitBtn()
    {
        Destroy();
    }

    /// <summary>
    /// 初始化列表项
    /// </summary>
    public void InitItem()
    {
        LogUtils.d(TAG, "InitItem invoke!");

        // The sorted list is used here, while the detail panel uses the unsorted one; items pass
        // bot ids rather than positions, so the two orders may differ.
        List<BotSettingInfo> botInfoList = RoleUIManager.GetInstance().GetSortBotInfoList();
        if (null == botInfoList || botInfoList.Count == 0)
        {
            LogUtils.e(TAG, "botInfoList is null");

            return;
        }

        for (int i = 0; i < botInfoList.Count; i++)
        {
            GameObject go = InitRes("" + i, m_contentParent);
            RoleSwitchItem item = go.GetComponent<RoleSwitchItem>();
            item.SetRoleSwitchItemInfo(botInfoList[i]);

            m_goList.Add(go);
        }
    }

    GameObject InitRes(string goName, Transform parent)
    {
        GameObject obj = ResourceUtils.loadResouceLocal("roleSwitchItem", string.Empty, "GameObject") as GameObject;
        obj.transform.SetParent(parent.transform);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        obj.name = goName;

        return obj;
    }

    /// <summary>
    /// 移除全部子项
    /// </summary>
    void RemoveAllGo()
    {
        for (int i = 0; i < m_goList.Count; i++)
        {
            Destroy(m_goList[i]);
        }
        m_goList.Clear();

        m_goList = new List<GameObject>();
    }

    void Destroy()
    {
        // The red-point cache is cleared before the panel and its items are destroyed.
        AbilityRedPointCacheUtils.GetInstance().ClearData();

        EventDispatcher.Instance.Dispatch("on_hide_touch", false);

        // DestroyImmediate runs OnDisable synchronously, which resets HasRolePanel, destroys the
        // items and unregisters the key listener.
        DestroyImmediate(this.gameObject);
    }

    public bool OnKeyEvent()
    {
        Destroy();
        return true;
    }
}
