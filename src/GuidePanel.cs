/*
 * Drives a four-step tutorial overlay. Each step shows one full-screen panel and moves chosen UI
 * elements above it in sibling order, since later siblings draw on top in Unity UI. Awake records
 * the starting sibling indices. OnEnable shows the first panel and subscribes to dispatcher
 * events: the first, second and third events each advance one step, and the next event ends the
 * guide. OnClickNext hides every panel, puts the recorded indices back and dispatches "on_guide"
 * false.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;//调用DG 插件

/// <summary>
/// 新手指引的panel
/// </summary>
public class GuidePanel : MonoBehaviour,IKeventProcessor
{
    private const string TAG = "kmw Unity--->GuidePanel ";
    //第一个面板
    [SerializeField]
    private GameObject m_panelFirst;
    //第二个面板
    [SerializeField]
    private GameObject m_panelSecond;
    //第三个面板
    [SerializeField]
    private GameObject m_panelThird;
    //第四个面板
    [SerializeField]
    private GameObject m_panelFour;

    //存储GuidePanel的弱引用
    private WeakReference m_wr;

    //语音的btn
    [SerializeField]
    private Button m_voiceBtn;
    //商店的btn
    [SerializeField]
    private Button m_shopBtn;
    //切换View的btn
    [SerializeField]
    private Button m_switchBtn;

    //物品装饰的按钮
    [SerializeField]
    private Button m_wupinBtn;
    //特效装饰的按钮
    [SerializeField]
    private Button m_texiaoBtn;
    //容纳score的rect
    [SerializeField]
    private RectTransform m_scoreRect;
    //容纳intimacy的rect
    [SerializeField]
    private RectTransform m_intimacyRect;
    //指引项1
    [SerializeField]
    private RectTransform m_guide1;
    //指引项2
    [SerializeField]
    private RectTransform m_guide2;
    ////指引项3
    [SerializeField]
    private RectTransform m_guide3;
    //指引项4
    [SerializeField]
    private RectTransform m_guide4;

    //自身的rect
    private RectTransform m_rectTrans;

    /// <summary>
    /// Sibling indices captured once in Awake, before any step reorders anything; OnClickNext puts
    /// each element back to its value here.
    /// </summary>
    private int m_shopBtnIndex;
    private int m_guide1Index;
    private int m_guide2Index;
    private int m_rectTransIndex;

    private int m_voiceBtnIndex;
    private int m_switchBtnIndex;

    private int m_wupinBtnIndex;
    private int m_texiaoBtnIndex;

    private int m_scoreRectIndex;
    private int m_intimacyRectIndex;

    //使用拓展方式，当前的固定尺寸
    private int m_fixedWidth = 375;
    private int m_fixedHeight = 667;


    // Use this for initialization
    void Awake()
    {
        //根据手机屏幕尺寸变化
        var content_ratio = Screen.width * 1.0f / m_fixedWidth;
        // Example: a 1080x2340 screen gives ratio 2.88 and height 812.5, while 750x1334 gives
        // ratio 2 and exactly 667.
        var conent_height = Screen.height / content_ratio;
        m_panelFirst.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_panelFour.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_panelSecond.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_panelThird.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_rectTrans = GetComponent<RectTransform>();
        // Recorded before OnEnable moves this panel to m_guide2Index, so OnClickNext can restore
        // it.
        m_rectTransIndex = m_rectTrans.GetSiblingIndex();
        m_shopBtnIndex = m_shopBtn.GetComponent<RectTransform>().GetSiblingIndex();
        m_voiceBtnIndex = m_voiceBtn.GetComponent<RectTransform>().GetSiblingIndex();
        m_switchBtnIndex = m_switchBtn.GetComponent<RectTransform>().GetSiblingIndex();
        m_wupinBtnIndex = m_wupinBtn.GetComponent<RectTransform>().GetSiblingIndex();
        m_texiaoBtnIndex = m_texiaoBtn.GetComponent<RectTransform>().GetSiblingIndex();
        m_scoreRectIndex = m_scoreRect.GetSiblingIndex();
        m_intimacyRectIndex = m_intimacyRect.GetSiblingIndex();
        m_guide1Index = m_guide1.GetSiblingIndex();
        m_guide2Index = m_guide2.GetSiblingIndex();
        LogUtils.d(TAG, "--11111-------" + m_guide1Index + " ==" + m_guide2Index);
        m_wr = new WeakReference(this);//创建弱引用
    }

    // Use this for initialization
    void Start()
    {

    }



    void OnEnable()
    {
        // Registers the weak reference made in Awake; OnDisable removes the same object, so the
        // two calls must stay paired.
        UASceneManager.self.AddKeyEventListener(m_wr);
        m_panelFirst.SetActive(true);
        m_panelFour.SetActive(false);
        m_panelThird.SetActive(false);
        m_panelSecond.SetActive(false);
        // Places the overlay at the position m_guide2 held in Awake.
        m_rectTrans.SetSiblingIndex(m_guide2Index);
        // Each subscription has a matching removal in OnDisable, so disabled instances stop
        // receiving guide events.
        EventDispatcher.Instance.AddListener("on_guide_first", OnClickFirst);
        EventDispatcher.Instance.AddListener("on_guide_next", OnClickNext);
        EventDispatcher.Instance.AddListener("on_guide_second", OnClickSecond);
        EventDispatcher.Instance.AddListener("on_guide_third", OnClickThird);
    }

    void OnDisable()
    {
        UASceneManager.self.RemoveKeyEventListener(m_wr);
        EventDispatcher.Instance.RemoveListener("on_guide_first", OnClickFirst);
        EventDispatcher.Instance.RemoveListener("on_guide_next", OnClickNext);
        EventDispatcher.Instance.RemoveListener("on_guide_second", OnClickSecond);
        EventDispatcher.Instance.RemoveListener("on_guide_third", OnClickThird);
    }

    public void OnClickFirst()
    {
        m_panelFirst.SetActive(false);
        //根据手机屏幕尺寸变化
        var content_ratio = Screen.width * 1.0f / m_fixedWidth;
        var conent_height = Screen.height / content_ratio;
        m_panelSecond.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_panelSecond.SetActive(true);
        // Highlights the voice button less strongly than the switch and shop buttons, which go
        // last and so draw above the second panel.
        m_voiceBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_switchBtn.GetComponent<RectTransform>().SetAsLastSibling();
        m_shopBtn.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public void OnClickSecond()
    {
        m_panelSecond.SetActive(false);
        //根据手机屏幕尺寸变化
        var content_ratio = Screen.width * 1.0f / m_fixedWidth;
        var conent_height = Screen.height / content_ratio;
        m_panelThird.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_panelThird.SetActive(true);
        // Pushes the step-two highlights back to m_guide1Index so only the item and effect
        // buttons, moved last, sit above the third panel.
        m_voiceBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_switchBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_shopBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_wupinBtn.GetComponent<RectTransform>().SetAsLastSibling();
        m_texiaoBtn.GetComponent<RectTransform>().SetAsLastSibling();
    }

    public void OnClickThird()
    {
        m_panelThird.SetActive(false);
        //根据手机屏幕尺寸变化
        var content_ratio = Screen.width * 1.0f / m_fixedWidth;
        var conent_height = Screen.height / content_ratio;
        m_panelFour.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fixedWidth, conent_height);
        m_panelFour.SetActive(true);
        // Drops all earlier highlights back to m_guide1Index so only the score and intimacy rects,
        // moved last, stand above the fourth panel.
        m_voiceBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_switchBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_shopBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_wupinBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_texiaoBtn.GetComponent<RectTransform>().SetSiblingIndex(m_guide1Index);
        m_scoreRect.SetAsLastSibling();
        m_intimacyRect.SetAsLastSibling();

    }

    /// <summary>
    /// Ends the guide from any step. Each SetSiblingIndex call shifts the siblings between the old
    /// and new positions, so the restore order affects where the others land.
    /// </summary>
    public void OnClickNext()
    {
        m_panelFirst.SetActive(false);
        m_panelSecond.SetActive(false);
        m_panelThird.SetActive(false);
        m_panelFour.SetActive(false);
        m_voiceBtn.GetComponent<RectTransform>().SetSiblingIndex(m_voiceBtnIndex);
        m_shopBtn.GetComponent<RectTransform>().SetSiblingIndex(m_shopBtnIndex);
        m_switchBtn.GetComponent<RectTransform>().SetSiblingIndex(m_switchBtnIndex);
        m_wupinBtn.GetComponent<RectTransform>().SetSiblingIndex(m_wupinBtnIndex);
        m_texiaoBtn.GetComponent<RectTransform>().SetSiblingIndex(m_texiaoBtnIndex);
        m_rectTrans.SetSiblingIndex(m_rectTransIndex);
        m_scoreRect.SetSiblingIndex(m_scoreRectIndex);
        m_intimacyRect.SetSiblingIndex(m_intimacyRectIndex);
        // Tells listeners the guide is finished by sending false.
        EventDispatcher.Instance.Dispatch<bool>("on_guide", false);

    }

    /// <summary>
    /// Back-key handler: hides all four panels but neither restores sibling order nor dispatches
    /// "on_guide", and always returns false.
    /// </summary>
    public bool OnKeyEvent()
    {
        m_panelFirst.SetActive(false);
        m_panelFour.SetActive(false);

        m_panelFirst.SetActive(false);
        m_panelSecond.SetActive(false);
        m_panelThird.SetActive(false);
        m_panelFour.SetActive(false);
        return false;
    }
}
