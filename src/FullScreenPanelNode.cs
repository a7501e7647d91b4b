/*
 * Shows or hides the background and exit button together. On an exit click it runs the callback
 * last passed to SetExitCallBack, and does nothing when none is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullScreenPanelNode : MonoBehaviour
{
    private const string TAG = "Unity--->FullScreenPanelNode ";

    [SerializeField]
    private Image m_bg;

    [SerializeField]
    private GameObject m_exitBtn;

    private System.Action m_exitCallback = null;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Replaces any earlier callback; passing null makes the exit button do nothing.
    /// </summary>
    public void SetExitCallBack(System.Action exitCallback)
    {
        m_exitCallback = exitCallback;
    }

    public void OnClickExitBtn()
    {
        LogUtils.d(TAG, "---OnClickExitBtn---");
        if (m_exitCallback != null)
        {
            m_exitCallback();
        }
    }

    public void ShowBgAndBtn(bool flag)
    {
        m_bg.gameObject.SetActive(flag);
        m_exitBtn.gameObject.SetActive(flag);
    }
}
