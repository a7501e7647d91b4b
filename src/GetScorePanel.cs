/*
 * Score popup. OnPlayStart hides the text and button and dispatches on_hide_touch. OnPlayEnd hides
 * the animated text and shows the score from UniConfig.FirstScore together with the button.
 * Confirming or a key event resets FirstScore to 0 and destroys the popup; the key event also
 * unregisters from UASceneManager.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class GetScorePanel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "xmk--unity-->GetScorePanel ";

    [SerializeField]
    private GameObject m_btn;

    [SerializeField]
    private Text m_content;

    [SerializeField]
    private Text m_animContent;

    /// <summary>
    /// Registered with UASceneManager so the manager does not keep this component alive; the same
    /// reference is passed back when unregistering.
    /// </summary>
    private WeakReference m_wr;

    void Awake()
    {
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);
    }

    public void OnPlayEnd()
    {
        LogUtils.d(TAG, "OnPlayEnd===");
        m_animContent.gameObject.SetActive(false);
        string goldColorStrStart = UniConfig.GetColorStrStart("#C59F00");
        string goldColorStrEnd = UniConfig.GetColorStrEnd();

        string scoreFontSizeStrStart = UniConfig.GetFontSizeStrStart(20);
        string scoreFontSizeStrEnd = UniConfig.GetFontSizeStrEnd();
        // With FirstScore 30, the 30 is wrapped in the size-20 markup strings from UniConfig,
        // between 获得 and 积分.
        m_content.text = "获得 " + scoreFontSizeStrStart + UniConfig.FirstScore + scoreFontSizeStrEnd + " 积分";
        m_btn.SetActive(true);
        m_content.gameObject.SetActive(true);
    }

    public void OnPlayStart()
    {
        LogUtils.d(TAG, "OnPlayStart===");
        m_btn.SetActive(false);
        m_content.gameObject.SetActive(false);
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch", true);
    }

    public void OnClickConfirm()
    {
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch", false);
        UniConfig.FirstScore = 0;
        Destroy(this.gameObject);
    }

    public bool OnKeyEvent()
    {
        UniConfig.FirstScore = 0;
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            LogUtils.d(TAG, "this.gameObject is null");
        }
        UASceneManager.self.RemoveKeyEventListener(m_wr);
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch", true);
        return true;
    }
}
