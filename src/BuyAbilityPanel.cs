/*
 * Drives a purchase or preview dialog for an ability card. One of two Init methods fills the
 * texts, picks card and button sprites by bot id and open state, and registers the panel for key
 * events through a weak reference. It then subscribes to a shared image-loaded event before asking
 * ImageDownloadManager for the detail image, and OnLoadImgFinish shows the resulting texture on
 * the icon, which stays hidden until then. Cancel, OK and the key handler each unsubscribe from
 * that event first. Cancel and OK hand the panel's GameObject to the caller's callback, while the
 * key handler destroys the panel itself and unregisters the key listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using UnityEngine.U2D;
using System.Collections.Generic;
using DG.Tweening;


public class BuyAbilityPanel : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "obralin Unity--->BuyAbilityPanel ";

    /// <summary>
    /// Caller-supplied handlers that receive this panel's GameObject. Cancel falls back to
    /// destroying the panel when none is set, and OK does nothing without one.
    /// </summary>
    private Action<GameObject> mCancelCallback;
    private Action<GameObject> mOKCallback;
    [SerializeField]
    private Text m_content;
    [SerializeField]
    private Text m_okBtnCost;
    [SerializeField]
    private Text m_intimacyOkBtnCost;
    [SerializeField]
    private Image m_iconBg;
    [SerializeField]
    private GameObject m_okBtn;
    [SerializeField]
    private GameObject m_intimacyOkBtn;
    [SerializeField]
    private GameObject m_cancelBtn;
    [SerializeField]
    private Image m_abilityBg;
    [SerializeField]
    private Image m_Bg;
    [SerializeField]
    private Text  m_abilityText;
    [SerializeField]
    private Text m_descText;
    [SerializeField]
    private Text m_nameText;
    [SerializeField]
    private GameObject m_closeBtn;
    private string m_iconPath;

    /// <summary>
    /// Weak reference to this panel registered with UASceneManager. The same instance must be
    /// passed back to RemoveKeyEventListener in OnKeyEvent.
    /// </summary>
    private WeakReference m_wr;
    /// <summary>
    /// Only true makes OnKeyEvent dispatch on_hide_touch with false; both Init methods set it to
    /// false.
    /// </summary>
    private bool m_canTouchWhenQuit;

    private IEnumerator m_coroutine;

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        LogUtils.d(TAG, " BuyAbilityPanel OnEnable");
    }

    void OnDisable()
    {
        LogUtils.d(TAG, " BuyAbilityPanel OnDisable");
    }
    /// <summary>
    /// Downloads an image with WWW and, if the request ends without an error, assigns a sprite
    /// covering the whole texture with a centred pivot. A null or empty url ends the coroutine at
    /// once.
    /// </summary>
    IEnumerator LoadAbilityIconFromUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }

        WWW www = new WWW(url);
        yield return www;
        if (www == null)
        {
            StopCoroutine(m_coroutine);
            yield break;
        }

        if (www.error != null)
        {
            StopCoroutine(m_coroutine);
            yield break;
        }

        m_iconBg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// 凭证购买回调
    /// </summary>
    /// <param name="cost"></param>
    public void InitPreviewCallBack(string detailUrl, string name, string ability, string content, string cost, bool isScore, string desc2, Action<GameObject> okCB, Action<GameObject> cancelCB, int botId = 0)
    {
        // Buy mode always uses the open-card sprites. isScore chooses which of the two OK buttons
        // is shown and which cost label gets the price, and the other label keeps its previous
        // text.
        LogUtils.d(TAG, "InitPreviewCallBack");
        m_nameText.text = name;
        m_abilityText.text = ability;

        UpdateBg(botId, true);

        //动态计算宽度
        float width = content.Length * 70;
        // Width is 70 per character of content, capped at 940: 10 characters give 700, while 14
        // give 980, which is clamped to 940. content must not be null, since its Length is read
        // here.
        if(width > 940)
        {
            width = 940;
        }
        m_abilityBg.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 99);
        m_abilityText.gameObject.SetActive(!string.IsNullOrEmpty(ability));
        m_abilityBg.gameObject.SetActive(!string.IsNullOrEmpty(content));
        m_descText.gameObject.SetActive(!string.IsNullOrEmpty(desc2));
        if(isScore)
        {
            m_okBtnCost.text = cost;
        }
        else
        {
            m_intimacyOkBtnCost.text = cost;
        }
        
        m_descText.text = desc2;

        m_okBtn.SetActive(isScore);
        m_intimacyOkBtn.SetActive(!isScore);
        m_cancelBtn.SetActive(true);
        m_closeBtn.SetActive(false);

        m_content.text = content;
        mCancelCallback = cancelCB;
        mOKCallback = okCB;

        // Each call creates and registers a new weak reference, and OnKeyEvent removes only the
        // one stored last.
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        m_iconBg.enabled = false;
        // Subscribes before calling GetCachedWWW so a result dispatched during that call is not
        // missed. The handler takes only a texture, so it reacts to any dispatch of this event
        // name.
        EventDispatcher.Instance.AddListener<Texture2D>("on_load_img_from_cache_or_www", OnLoadImgFinish);
        ImageDownloadManager.Instance.GetCachedWWW(detailUrl);

        /** 当点击了限制玩家操作的时候需要解锁屏幕 */
        m_canTouchWhenQuit = false;
    }

    /// <summary>
    /// A null texture is only logged and leaves the icon disabled; otherwise the icon is enabled
    /// and shows a full-texture sprite.
    /// </summary>
    void OnLoadImgFinish(Texture2D tex)
    {
        if (tex == null)
        {
            LogUtils.e(TAG, "load img from cache or www failed....");
            return;
        }
        m_iconBg.enabled = true;
        m_iconBg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    public void InitAbilityPreviewCallBack(bool isActive, string detailUrl, string name, string ability, string content, Action<GameObject> cancelCB, int botId = 0)
    {
        // Preview mode shows only the close button, and isActive picks the coloured or grey card.
        // No OK callback is stored here, so any earlier one stays in place.
        LogUtils.d(TAG, "InitAbilityPreviewCallBack---" + isActive);
        m_nameText.text = name;
        m_abilityText.text = ability;

        UpdateBg(botId, isActive);

        //动态计算宽度
        float width = content.Length * 70;
        if(width > 940)
        {
            width = 940;
        }
        m_abilityBg.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 99);

        m_okBtn.SetActive(false);
        m_intimacyOkBtn.SetActive(false);
        m_cancelBtn.SetActive(false);
        m_closeBtn.SetActive(true);

        m_content.text = content;
        mCancelCallback = cancelCB;

        /** 赋值key事件回调接口 */
        m_wr = new WeakReference(this);
        UASceneManager.self.AddKeyEventListener(m_wr);

        m_iconBg.enabled = false;
        EventDispatcher.Instance.AddListener<Texture2D>("on_load_img_from_cache_or_www", OnLoadImgFinish);
        ImageDownloadManager.Instance.GetCachedWWW(detailUrl);
        /** 当点击了限制玩家操作的时候需要解锁屏幕 */
        m_canTouchWhenQuit = false;
    }

    public void OnClickCancel()
    {
        LogUtils.d(TAG, "OnClickCancel");
        EventDispatcher.Instance.RemoveListener<Texture2D>("on_load_img_from_cache_or_www", OnLoadImgFinish);
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
        if (mCancelCallback != null)
        {
            mCancelCallback(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void OnClickOk()
    {
        LogUtils.d(TAG, "OnClickOk");
        // The image listener is removed before the reachability check, so it is already gone if
        // the check returns early and the panel stays open.
        EventDispatcher.Instance.RemoveListener<Texture2D>("on_load_img_from_cache_or_www", OnLoadImgFinish);
        if(!UniNetWork.NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
        if (mOKCallback != null)
        {
            mOKCallback(gameObject);
        }
    }

    void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener<Texture2D>("on_load_img_from_cache_or_www", OnLoadImgFinish);
        mCancelCallback = null;
        mOKCallback = null;
    }

    /// <summary>
    /// Nulls the callbacks so neither can run, then destroys the GameObject. Destroy completes at
    /// the end of the frame, so the unregistering and the touch dispatch below still run.
    /// </summary>
    public bool OnKeyEvent()
    {
        mCancelCallback = null;
        mOKCallback = null;
        EventDispatcher.Instance.RemoveListener<Texture2D>("on_load_img_from_cache_or_www", OnLoadImgFinish);
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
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


    /// <summary>
    /// Open cards get colour-specific card and button sprites per bot id, except TAIKONG_DAJI,
    /// which gets only a card background. Unopened cards get the grey card whatever the id. A
    /// sprite left null, for an unknown id or a missing button sprite, keeps the current image, and
    /// both OK buttons share the button sprite.
    /// </summary>
    void UpdateBg(int botId, bool isActive = true)
    {
        Sprite bgSpr = null;
        Sprite okBtnSpr = null;

        if(isActive) //牌已开启
        {
            if (botId == UniConfig.BOTID_NAKORURU)
            {
                bgSpr = Resources.Load<Sprite>("UI/store/card_red@2x");
                okBtnSpr = Resources.Load<Sprite>("UI/store/confirm_red@3x");
            }
            else if (botId == UniConfig.BOTID_UKYO)
            {
                bgSpr = Resources.Load<Sprite>("UI/store/card_blue@2x");
                okBtnSpr = Resources.Load<Sprite>("UI/store/confirm_blue@3x");
            }
            else if (botId == UniConfig.NVPU_DAJI)
            {
                bgSpr = Resources.Load<Sprite>("UI/store/card_pink@2x");
                okBtnSpr = Resources.Load<Sprite>("UI/store/confirm_pink@3x");
            }
            else if (botId == UniConfig.TAIKONG_DAJI)
            {
                bgSpr = Resources.Load<Sprite>("UI/store/card@2x");
            }
        }
        else //牌未开启
        {
            bgSpr = Resources.Load<Sprite>("UI/store/grey_card@2x");
        }

        
        if (bgSpr != null)
        {
            m_Bg.sprite = bgSpr;
        }

        if (okBtnSpr != null)
        {
            m_okBtn.GetComponent<Image>().sprite = okBtnSpr;
            m_intimacyOkBtn.GetComponent<Image>().sprite = okBtnSpr;
        }
    }
}
