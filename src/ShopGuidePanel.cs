/*
 * Shop tutorial overlay. Awake looks up the "GuidePanelShop" object by name and makes a weak
 * reference to this component. The component is registered with UASceneManager for key events only
 * while enabled. A click dispatches "on_shop_guide" false, and the back key hides the found
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 商店界面的新手引导提示
/// </summary>
public class ShopGuidePanel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "ShopGuidePanel";

    //存储ShopGuidePanel的弱引用
    private WeakReference m_wr;
    //绑定在预制件上的Panel
    private GameObject m_guideShopPanel;

    void Awake()
    {
        LogUtils.d(TAG, "Awake invoke");
        //查找绑定的panel
        m_guideShopPanel = GameObject.Find("GuidePanelShop");
        if (m_guideShopPanel)
        {
            LogUtils.d(TAG, "m_guideShopPanel is ok");
        }
        else
        {
            LogUtils.d(TAG, "m_guideShopPanel is null");
        }
        m_wr = new WeakReference(this);//创建弱引用
    }

    void OnEnable()
    {
        LogUtils.d(TAG, "OnEnable invoke");
        UASceneManager.self.AddKeyEventListener(m_wr);
    }

    void OnDisable()
    {
        LogUtils.d(TAG, "OnDisable invoke");
        UASceneManager.self.RemoveKeyEventListener(m_wr);
    }

    /// <summary>
    /// 光幕消失事件
    /// </summary>
    public void OnClickPanel()
    {
        LogUtils.d(TAG, "OnClickPanel invoke");
        // Sends false so listeners can dismiss the shop guide.
        EventDispatcher.Instance.Dispatch<bool>("on_shop_guide", false);
    }

    /// <summary>
    /// 返回键实现
    /// </summary>
    /// <returns></returns>
    public bool OnKeyEvent()
    {
        LogUtils.d(TAG, "OnKeyEvent invoke");
        if (m_guideShopPanel)
        {
            m_guideShopPanel.gameObject.SetActive(false);
        }
        // Returns true even when no panel was found to hide.
        return true;
    }
}
