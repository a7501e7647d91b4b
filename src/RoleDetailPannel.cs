/*
 * Full-screen role detail panel that creates one RoleDetailItem per bot, in the order
 * RoleUIManager returns them. On enable it registers itself as a key-event listener, builds the
 * items, then waits a frame and scrolls to the bot whose id RoleUIManager holds as clicked.
 * Disabling destroys the items and unregisters the listener. Both the exit button and a key event
 * destroy the whole GameObject at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleDetailPannel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "Unity--->RoleDetailPannel";

    [SerializeField] private Transform m_contentParent;
    [SerializeField] private ScrollRect m_scrollRect;
    [SerializeField] private GameObject m_scrollView;

    private List<GameObject> m_goList;
    /// <summary>
    /// Kept so that OnDisable unregisters the same WeakReference instance that OnEnable registered.
    /// </summary>
    private WeakReference m_wr;

    void Awake()
    {
        m_goList = new List<GameObject>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
        LogUtils.d(TAG, "OnEnable invoke");

        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        InitItem();
        // Started after InitItem because SetCenter indexes into m_goList.
        StartCoroutine(SetCenter());
    }

    void OnDisable()
    {
        RemoveAllGo();
        UASceneManager.self.RemoveKeyEventListener(m_wr);
    }

    /// <summary>
    /// 点击退出按钮
    /// </summary>
    public void OnClickExitBtn()
    {
        Destroy();
    }

    /// <summary>
    /// 初始化，获取动态化配置
    /// </summary>
    public void InitItem()
    {
        List<BotSettingInfo> botInfoList = RoleUIManager.GetInstance().GetBotInfoList();
        LogUtils.d(TAG, "InitItem invoke, botInfoList.count = " + botInfoList.Count);

        if (null == botInfoList || botInfoList.Count == 0)
        {
            LogUtils.e(TAG, "botInfoList is null");

            return;
        }

        for (int i = 0; i < botInfoList.Count; i++)
        {
            GameObject go = InitRes("" + i, m_contentParent);
            RoleDetailItem item = go.GetComponent<RoleDetailItem>();

            // The outer ScrollRect is handed over before the bot info, which also builds the
            // item's ability rows.
            item.SetScrollRect(m_scrollRect);

            item.SetRoleSwitchItemInfo(botInfoList[i]);

            m_goList.Add(go);
        }
    }

    /// <summary>
    /// 设置活动图片的居中效果
    /// </summary>
    IEnumerator SetCenter()
    {
        //先等一帧再设置
        yield return new WaitForEndOfFrame();

        // The clicked bot id is read after the one-frame wait, so a value set right after this
        // panel is created is still seen.
        int botId = RoleUIManager.GetInstance().GetClickBotId();

        // The index is found by matching botId in the same list InitItem used, so list position
        // equals item position; it stays -1 if no bot matches.
        int index = -1;
        List<BotSettingInfo> botInfoList = RoleUIManager.GetInstance().GetBotInfoList();
        for (int i = 0; i < botInfoList.Count; i++)
        {
            BotSettingInfo info = botInfoList[i];
            if (botId == info.botId)
            {
                index = i;
                break;
            }
        }

        if (index >= 0 && index < m_goList.Count)
        {
            // The first item needs no scroll. For a match at index 2, m_goList[2] is centered with
            // 0.1f passed to CenterOnItem.
            if (index == 0)
            {
                LogUtils.w(TAG, "SetCenter invoke, but target index = 0, do not need operation!");

                yield break;
            }

            GameObject go = m_goList[index];
            m_scrollView.GetComponent<CenterOnChild>().CenterOnItem(go.GetComponent<RectTransform>(), 0.1f);
        }
        else
        {
            LogUtils.e(TAG, "SetCenter invoke, but target index error, botId = " + botId + ", index = " + index);
        }
    }

    /// <summary>
    /// 初始化，资源文件
    /// </summary>
    /// <param name="goName"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    GameObject InitRes(string goName, Transform parent)
    {
        LogUtils.d(TAG, "InitRes goName = " + goName);

        // Each item comes from the "roleDetailItem" prefab, reset to the parent's origin with unit
        // scale.
        GameObject obj = ResourceUtils.loadResouceLocal("roleDetailItem", string.Empty, "GameObject") as GameObject;
        obj.transform.SetParent(parent.transform);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        obj.name = goName;

        return obj;
    }

    /// <summary>
    /// 删除全部预制件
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
        // DestroyImmediate runs OnDisable at once, which tears down the items and unregisters the
        // key listener.
        DestroyImmediate(this.gameObject);
    }

    public bool OnKeyEvent()
    {
        // Closes the panel and returns true.
        Destroy();
        return true;
    }
}
