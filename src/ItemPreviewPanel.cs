/*
 * Shows a read-only item preview with a name, a text and an icon, and offers a single close path.
 * InitItemPreviewCallBack fills the texts, stores the cancel callback, registers a weak reference
 * for key events and starts an asynchronous icon load. The file under the current avatar's
 * resource path must exist unless the path holds the streaming-assets flag. The loaded object
 * named iconPath + "_detail" then becomes the icon. Closing either calls the cancel callback or
 * destroys the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.U2D;
using DG.Tweening;

public class ItemPreviewPanel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "obralin Unity--->ItemPreviewPanel ";

    [SerializeField]
    private GameObject m_closeBtn;

    [SerializeField]
    private Text m_nameText;
    [SerializeField]
    private Text m_content;
    [SerializeField]
    private Image m_iconBg;
    private string m_iconPath;

    private WeakReference m_wr;
    /// <summary>
    /// Only true makes OnKeyEvent dispatch on_hide_touch with false; the init method sets it to
    /// false.
    /// </summary>
    private bool m_canTouchWhenQuit;
    private Action<GameObject> mCancelCallback;

    public void InitItemPreviewCallBack(string iconPath, string name, string content, Action<GameObject> cancelCB)
    {
        m_iconPath = iconPath;
        m_nameText.text = name;
        m_content.text = content;
        mCancelCallback = cancelCB;
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        LoadIcon(iconPath);
        /** 当点击了限制玩家操作的时候需要解锁屏幕 */
        m_canTouchWhenQuit = false;
    }

    void LoadIcon(string iconPath)
    {
        AvatarInfo cur = UASceneManager.self.GetCurAvatarInfo();
        string resPath = ResourceUtils.GetResPathStr(cur.botId, cur.avcVersion);
        string fPath = resPath + "/" + iconPath;
        if (!fPath.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(fPath))
        {
            LogUtils.e(TAG, "-item detail icon->" + fPath + " is not exist......");
            return;
        }
        AssetManager.Instance.LoadAsset(iconPath, iconPath + "_detail", resPath, typeof(Sprite), (UnityEngine.Object[] spriteObj) =>
        {
            LogUtils.d(TAG, "load detail img finish");
                for (int j = 0; j < spriteObj.Length; j++)
                {
                    if (String.Equals(iconPath + "_detail", spriteObj[j].name))
                    {
                        // Unity's null check on the Image skips the assignment if the panel was
                        // destroyed before the load finished.
                        if (m_iconBg && spriteObj[j] != null)
                        {
                            m_iconBg.sprite = spriteObj[j] as Sprite;
                        }
                    }
                }
        }, null, true);
    }

    public void OnClickCancel()
    {
        // With a callback, the caller decides whether the panel is destroyed.
        if (mCancelCallback != null)
        {
            mCancelCallback(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        mCancelCallback = null;
    }

    public bool OnKeyEvent()
    {
        // Nulls the callback before the deferred Destroy so it cannot run. Unregistering uses the
        // weak reference stored at init.
        mCancelCallback = null;
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            LogUtils.d(TAG, "this.gameObject is null");
        }

        /** 撤销key事件监听 */
        UASceneManager.self.RemoveKeyEventListener(m_wr);

        /**关闭面板把屏幕解锁*/
        if (m_canTouchWhenQuit)
        {
            EventDispatcher.Instance.Dispatch("on_hide_touch", false);
        }
        return true;
    }
}
