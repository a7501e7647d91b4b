/*
 * Implements a reusable confirmation dialog with several set-up entry points: purchase with a cost
 * and coin icon, purchase with an intimacy number, a bind prompt chosen by bot id, and bare or
 * content-only callback set-ups. Each entry point stores the OK and cancel callbacks and registers
 * a weak reference to the panel with UASceneManager for key events. Icons are looked up under the
 * current avatar's resource path and loaded asynchronously through AssetManager. Clicks forward
 * the panel's GameObject to the callbacks. The key handler destroys the panel, unregisters it and,
 * when m_canTouchWhenQuit is set, dispatches on_hide_touch with false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.U2D;
using DG.Tweening;

public class BuyPanel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "obralin Unity--->BuyPanel ";

    private Action<GameObject> mCancelCallback;
    private Action<GameObject> mOKCallback;
    [SerializeField]
    private Text m_content;
    [SerializeField]
    private Text m_okBtnName;
    [SerializeField]
    private Text m_cancelBtnName;
    [SerializeField]
    private Image m_iconBg;
    [SerializeField]
    private Text m_cost;
    [SerializeField]
    private GameObject m_okBtn;
    [SerializeField]
    private GameObject m_cancelBtn;
    [SerializeField]
    private GameObject m_confirmBtn;
    [SerializeField]
    private GameObject m_coinIcon;
    [SerializeField]
    private Text m_contentMiddle;
    [SerializeField]
    private Text m_numberTxt;
    private string m_iconPath;
    private WeakReference m_wr;

    /// <summary>
    /// Decides whether closing dispatches on_hide_touch with false. The bare, bind and intimacy
    /// set-ups set it true, and the cost and content set-ups set it false. It is read in OnKeyEvent
    /// and in cancel's no-callback path.
    /// </summary>
    private bool m_canTouchWhenQuit;
    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        LogUtils.d(TAG, " buypanel OnEnable");
    }

    void OnDisable()
    {
        LogUtils.d(TAG, " buypanel OnDisable");
    }

    public void SetBtnName(string okBtnName, string cancelBtnName)
    {
        m_okBtnName.text = okBtnName;
        m_cancelBtnName.text = cancelBtnName;
    }

    public void InitCallBack(string iconPath, string cost, string content, Action<GameObject> okCB, Action<GameObject> cancelCB, bool isConfirm = false, bool isShowCoin = true, string contentMiddle = "")
    {
        m_iconPath = iconPath;
        m_cost.text = cost;
        m_content.text = content;
        mCancelCallback = cancelCB;
        mOKCallback = okCB;
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        // isConfirm swaps the OK and cancel pair for the single confirm button. isShowCoin shows
        // the cost and coin icon, and otherwise contentMiddle takes their place.
        m_okBtn.gameObject.SetActive(!isConfirm);
        m_cancelBtn.gameObject.SetActive(!isConfirm);
        m_confirmBtn.gameObject.SetActive(isConfirm);
        m_cost.gameObject.SetActive(isShowCoin);
        m_coinIcon.gameObject.SetActive(isShowCoin);
        m_contentMiddle.gameObject.SetActive(!isShowCoin);
        m_contentMiddle.text = contentMiddle;

        LoadIcon(iconPath);
        /** 当点击了限制玩家操作的时候需要解锁屏幕 */
        m_canTouchWhenQuit = false;
    }

    /// <summary>
    /// A missing file aborts the load unless the path contains the streaming-assets flag, in which
    /// case File.Exists is not consulted. The callback looks for an object named iconPath +
    /// "_detail" (for "a", "a_detail"). The Image's Unity null check skips the assignment if the
    /// icon was destroyed before loading finished.
    /// </summary>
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
                        if (m_iconBg && spriteObj[j] != null)
                        {
                            m_iconBg.sprite = spriteObj[j] as Sprite;
                        }
                    }
                }
        }, null, true);
    }

    /// <summary>
    /// Uses the same path check as LoadIcon but expects a SpriteAtlas named "gif_" + iconPath. All
    /// its sprites are copied into an array and handed to a UGUISpriteGif on the icon, which is
    /// added first if absent.
    /// </summary>
    void LoadGif(string iconPath)
    {
        AvatarInfo cur = UASceneManager.self.GetCurAvatarInfo();
        string resPath = ResourceUtils.GetResPathStr(cur.botId, cur.avcVersion);
        string fPath = resPath + "/" + iconPath;
        if (!fPath.Contains(UniConfig.FLAG_PATH_STREAMING_ASSERT) && !File.Exists(fPath))
        {
            LogUtils.e(TAG, "-item gif icon->" + fPath + " is not exist......");
            return;
        }
        AssetManager.Instance.LoadAsset(iconPath, "gif_" + iconPath, resPath, typeof(Sprite), (UnityEngine.Object[] spriteObj) =>
        {
            LogUtils.d(TAG, "load gif img finish");
                for (int j = 0; j < spriteObj.Length; j++)
                {
                    if (String.Equals("gif_" + iconPath, spriteObj[j].name))
                    {
                        if (m_iconBg && spriteObj[j] != null)
                        {
                            var atlas = spriteObj[j] as SpriteAtlas;
                            Sprite[] sprites = new Sprite[atlas.spriteCount];
                            int count = atlas.GetSprites(sprites);
                            UGUISpriteGif gif = m_iconBg.GetComponent<UGUISpriteGif>();
                            if (gif == null)
                            {
                                gif = m_iconBg.gameObject.AddComponent<UGUISpriteGif>();
                            }
                            gif.SetSpriteList(sprites);
                        }
                    }
                }
        }, null, true);
    }

    /// <summary>
    /// Bare set-up that only stores callbacks and registers for key events. Texts, buttons and icon
    /// keep whatever they already show.
    /// </summary>
    public void InitCallBack(Action<GameObject> okCB, Action<GameObject> cancelCB = null)
    {
        mOKCallback = okCB;
        mCancelCallback = cancelCB;
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);
        /** 使得点击卡牌与商店界面免疫 */
        m_canTouchWhenQuit = true;
    }

    public void InitBindCallBack(int botId, Action<GameObject> okCB, Action<GameObject> cancelCB = null)
    {
        // Only TAIKONG_DAJI and NVPU_DAJI get prompt text. Any other id leaves the content empty
        // while still showing the loaded image.
        m_iconBg.sprite = Resources.Load<Sprite>("UI/store/"+ UniConfig.BIND_PANEL_IMG_PREFIX + botId);
        // This local shadows the field of the same name, so the field is reached through this.
        // below.
        string m_content = string.Empty;
        if (botId == UniConfig.TAIKONG_DAJI)
        {
            m_content = "绑定 <color=#C59F00FF>星空魅影 妲己</color> \n才能召唤出女仆妲己来陪主人哦";
        }
        if (botId == UniConfig.NVPU_DAJI)
        {
            m_content = "绑定 <color=#C59F00FF>女仆咖啡 妲己</color> \n才能召唤出女仆妲己来陪主人哦";
        }

        this.m_content.text = m_content;
        m_iconBg.gameObject.SetActive(true);
        mOKCallback = okCB;
        mCancelCallback = cancelCB;
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);
        /** 使得点击卡牌与商店界面免疫 */
        m_canTouchWhenQuit = true;
    }

    /// <summary>
    /// 网络回调
    /// </summary>
    /// <param name="content"></param>
    /// <param name="okCB"></param>
    public void InitCallBack(string content, Action<GameObject> okCB)
    {
        // Reuses the bare set-up, then replaces the true it sets for m_canTouchWhenQuit with
        // false, so the order of these lines matters.
        InitCallBack(okCB);
        m_content.text = content;
        /** 填了content的表示网络相关，交互上不屏蔽操作 */
        m_canTouchWhenQuit = false;
    }

    /// <summary>
    /// 凭证购买回调
    /// </summary>
    /// <param name="cost"></param>
    public void InitCallBackForIntimacy(string iconPath, string cost, string intimacy, string content, Action<GameObject> okCB, Action<GameObject> cancelCB, bool isConfirm = false, bool isShowCoin = true, string contentMiddle = "")
    {
        // Works like the cost set-up, but also fills m_numberTxt and sets m_canTouchWhenQuit to
        // true instead of false.
        m_iconPath = iconPath;
        m_cost.text = cost;
        m_numberTxt.text = intimacy;
        m_content.text = content;
        mCancelCallback = cancelCB;
        mOKCallback = okCB;
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        m_okBtn.gameObject.SetActive(!isConfirm);
        m_cancelBtn.gameObject.SetActive(!isConfirm);
        m_confirmBtn.gameObject.SetActive(isConfirm);
        m_cost.gameObject.SetActive(isShowCoin);
        m_coinIcon.gameObject.SetActive(isShowCoin);
        m_contentMiddle.gameObject.SetActive(!isShowCoin);
        m_contentMiddle.text = contentMiddle;

        LoadIcon(iconPath);
        /** 当点击了限制玩家操作的时候需要解锁屏幕 */
        m_canTouchWhenQuit = true;
    }

    public void OnClickCancel()
    {
        // With a callback, the caller owns both destruction and any on_hide_touch dispatch.
        // Without one, the panel destroys itself and dispatches only if flagged.
        if (mCancelCallback != null)
        {
            mCancelCallback(gameObject);
        }
        else
        {
            Destroy(gameObject);
            if (m_canTouchWhenQuit)
            {
                EventDispatcher.Instance.Dispatch("on_hide_touch", false);
            }
        }
    }

    public void OnClickOk()
    {
        // If the network is unreachable, a long toast is shown and the OK callback is not called.
        if(!UniNetWork.NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        if (mOKCallback != null)
        {
            mOKCallback(gameObject);
        }
    }

    /// <summary>
    /// 滑动解锁
    /// </summary>
    public void OnClickConfirm()
    {
        // Unlike OnClickOk, no network check is made before the OK callback runs.
        if (mOKCallback != null)
        {
            mOKCallback(gameObject);
        }
    }

    /// <summary>
    /// Clears the callbacks so they cannot run after the panel is destroyed.
    /// </summary>
    void OnDestroy()
    {
        mCancelCallback = null;
        mOKCallback = null;
    }

    public bool OnKeyEvent()
    {
        // Callbacks are nulled first so neither runs. Destroy is deferred to the end of the frame,
        // so the unregistering and the touch dispatch below still run.
        mCancelCallback = null;
        mOKCallback = null;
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
