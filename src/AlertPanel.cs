/*
 * Holds a dialog's text labels and routes its OK and cancel button clicks to callbacks that
 * receive the panel's own GameObject. SetTitle, SetBtnName and InitCallBack fill in the panel
 * before it is clicked, and OnDestroy drops both callbacks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class AlertPanel : MonoBehaviour
{
    private Action<GameObject> mCancelCallback;
    private Action<GameObject> mOKCallback;
    [SerializeField]
    private Text m_content;
    [SerializeField]
    private Text m_okBtnName;
    [SerializeField]
    private Text m_cancelBtnName;
    [SerializeField]
    private Text m_title;
    void Start()
    {

    }

    public void SetTitle(string title)
    {
        m_title.text = title;
    }
    public void SetBtnName(string okBtnName, string cancelBtnName)
    {
        m_okBtnName.text = okBtnName;
        m_cancelBtnName.text = cancelBtnName;
    }

    public void InitCallBack(string content, Action<GameObject> okCB, Action<GameObject> cancelCB)
    {
        m_content.text = content;
        mCancelCallback = cancelCB;
        mOKCallback = okCB;
    }

    /// <summary>
    /// When no cancel callback is set, the panel destroys itself; a set callback must close the
    /// panel if that is wanted.
    /// </summary>
    public void OnClickCancel()
    {
        if (mCancelCallback != null)
        {
            mCancelCallback(gameObject);
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Unlike cancel, a missing OK callback leaves the panel open.
    /// </summary>
    public void OnClickOk()
    {
        if (mOKCallback != null)
        {
            mOKCallback(gameObject);
        }
        
    }

    void OnDestroy()
    {
        mCancelCallback = null;
        mOKCallback = null;
    }
}
