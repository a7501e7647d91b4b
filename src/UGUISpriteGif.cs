using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a list of sprites as a looping animation on its object's Image: the Image shows the
/// next sprite every m_frameTime seconds, from the first again after the last.
/// </summary>
public class UGUISpriteGif : MonoBehaviour
{
    [SerializeField]
    private float m_frameTime = 0.1f;

    private Image m_image;
    private Sprite[] m_sprites;
    private int m_index;
    private float m_elapsed;

    public void SetSpriteList(Sprite[] sprites)
    {
        m_sprites = sprites;
        m_index = 0;
        m_elapsed = 0f;
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }
        ShowFrame();
    }

    void Update()
    {
        if (m_sprites == null || m_sprites.Length < 2 || m_frameTime <= 0f)
        {
            return;
        }
        m_elapsed += Time.deltaTime;
        while (m_elapsed >= m_frameTime)
        {
            m_elapsed -= m_frameTime;
            m_index = (m_index + 1) % m_sprites.Length;
            ShowFrame();
        }
    }

    private void ShowFrame()
    {
        if (m_image == null || m_sprites == null || m_sprites.Length == 0)
        {
            return;
        }
        m_image.sprite = m_sprites[m_index];
    }
}
