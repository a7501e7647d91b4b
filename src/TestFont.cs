using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 参考文章 https://gamedevelopment.tutsplus.com/tutorials/quick-tip-easily-swap-between-font-assets-at-runtime--cms-20829
/// </summary>
[RequireComponent(typeof(Text))]
public class TestFont : MonoBehaviour
{
    public Font m_fontAndroid;
    public Font m_fontIOS;
    // Start is called before the first frame update
    void Start()
    {
#if UNITY_ANDROID
        GetComponent<Text>().font = m_fontAndroid;
#else
        GetComponent<Text>().font = m_fontIOS;
#endif
    }

    // Update is called once per frame
    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKey(KeyCode.A))
        {
            GetComponent<Text>().font = m_fontIOS;
        }

        if (Input.GetKey(KeyCode.B))
        {
            GetComponent<Text>().font = m_fontAndroid;
        }
#endif
    }
}
