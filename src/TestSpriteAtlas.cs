/*
 * Copies every sprite of the assigned atlas into an array sized by spriteCount, logs how many were
 * copied and passes them to UGUISpriteGif.
 */
using UnityEngine;
using UnityEngine.U2D;

public class TestSpriteAtlas : MonoBehaviour
{
    [SerializeField]
    private SpriteAtlas m_atlas;

    private Sprite[] m_sprites;
    [SerializeField]
    private UGUISpriteGif m_sa;
    // Use this for initialization
    void Start()
    {
        m_sprites=new Sprite[m_atlas.spriteCount];
        var a = m_atlas.GetSprites(m_sprites);
        UnityEngine.Debug.Log("------>"+a);
        m_sa.SetSpriteList(m_sprites);
    }
}
