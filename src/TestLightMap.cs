/*
 * Replaces the scene's lightmaps at Start with one entry whose color texture is m_lightMap1.
 */
using UnityEngine;

public class TestLightMap : MonoBehaviour
{
    [SerializeField]
    private Texture2D m_lightMap1;

    private void Start()
    {
        LightmapData[] lightdatas = new LightmapData[1];
        lightdatas[0] = new LightmapData();
        lightdatas[0].lightmapColor = m_lightMap1;
        LightmapSettings.lightmaps = lightdatas;
    }
}
