/*
 * Every LateUpdate, widens a background image, shifts an icon and sizes the text rect to the
 * trimmed text length. The layout grows only when the text is longer than m_oriNumCount (3)
 * characters; otherwise it returns to the serialized original width and icon position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentSelfAdaption : MonoBehaviour
{
    [SerializeField]
    private Text m_contentText;
    /// <summary>
    /// 相应的背景图
    /// </summary>
    [SerializeField]
    private Image m_bgImg;
    /// <summary>
    /// 音响或者小红 icon图
    /// </summary>
    [SerializeField]
    private Image m_iconImg;

    private ContentSizeFitter m_contentSizeFitter;

    /// <summary>
    /// 背景增加的x轴的值
    /// </summary>
    private float m_bgWidth;
    /// <summary>
    /// icon应该移动的x位置
    /// </summary>
    private float m_iconPosX;

    /// <summary>
    /// icon原来的位置
    /// </summary>
    [SerializeField]
    private float m_iconOriPosX;
    /// <summary>
    /// 背景原始的x轴宽度
    /// </summary>
    [SerializeField]
    private float m_bgOriWidth;
    /// <summary>
    /// 原始文字的数字
    /// </summary>
    private int m_oriNumCount = 3;
    /// <summary>
    /// icon图的x移动长度
    /// </summary>
    private float m_iconImgMovePosX = -7.6f;
    /// <summary>
    /// 背景x移动的长度
    /// </summary>
    private float m_bgImgMovePosX = 23f;
    /// <summary>
    /// 单个字符的宽度
    /// </summary>
    [SerializeField]
    private float m_singleCharacterWidth = 8f;

    private float m_oriTextWidth = 24;

    void Awake()
    {
        m_contentSizeFitter = m_contentText.GetComponent<ContentSizeFitter>();
    }

    /// <summary>
    /// Example: trimmed text "12345" (5 characters, 2 over the limit) gives a background width of
    /// 46 + m_bgOriWidth, an icon x of -15.2 + m_iconOriPosX and a text width of 40. Heights 78 and
    /// 20 and icon y -46 are fixed.
    /// </summary>
    void AdjustPos()
    {
        //判断是否在变化
        bool hasChange = CheckTextNumCount();
        //如果改变
        if (hasChange)
        {
            m_bgWidth = m_bgImgMovePosX * (m_contentText.text.Trim().Length - m_oriNumCount);
            m_iconPosX = m_iconImgMovePosX * (m_contentText.text.Trim().Length - m_oriNumCount);
            m_oriTextWidth = m_singleCharacterWidth * m_contentText.text.Trim().Length;
        }
        else
        {
            // Text at or under the limit gets the 3-character width of 24 and zero offsets.
            m_oriTextWidth = m_singleCharacterWidth * m_oriNumCount;
            m_bgWidth = m_iconPosX = 0;
        }

        m_bgImg.GetComponent<RectTransform>().sizeDelta = new Vector2(m_bgWidth + m_bgOriWidth, 78);
        m_iconImg.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_iconPosX + m_iconOriPosX, -46);
        m_contentText.GetComponent<RectTransform>().sizeDelta = new Vector2(m_oriTextWidth, 20);
    }

    /// <summary>
    /// Strictly greater than, so 3-character text keeps the original layout.
    /// </summary>
    bool CheckTextNumCount()
    {
        if (m_contentText.text.Trim().Length > m_oriNumCount)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Runs every frame whether or not the text changed.
    /// </summary>
    void LateUpdate()
    {
        AdjustPos();
    }
}
