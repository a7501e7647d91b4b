/*
 * Tries out a screen-blur transition along with a few small checks. Start stretches the overlay
 * RawImage to fill the screen and hides it, then logs some formatting, string and timing results.
 * OnClickGo starts a coroutine that captures and blurs the screen into the overlay, while two
 * DOTween tweens scale the overlay up and fade it out; both tweens hide the overlay and reset its
 * scale when they finish.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class TestEffect : MonoBehaviour
{
    [SerializeField]
    GameObject lvbu;
    [SerializeField]
    RawImage m_effectImg;
    [SerializeField]
    RawImage m_effectImgOri;
    bool isReachBottom = true;
    bool isReachTop;
    [SerializeField]
    float m_speed = 1.0f;
    [SerializeField]
    float m_end = 1.0f;
    System.Diagnostics.Stopwatch mStopwatch = new System.Diagnostics.Stopwatch();
    [SerializeField]
    GameObject m_DownloadBtn, m_ProgressBar,m_bg2;
    // Start is called before the first frame update
    void Start()
    {
        // Sizes the overlay to the full screen in pixels before it is ever shown.
        m_effectImg.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        m_effectImg.enabled = false;
        // Rounds up, so 10.022 becomes 11 and the log reads "11MB".
        Debug.Log(Mathf.CeilToInt(10.022f).ToString("f0") + "MB");
        ScrollRect scrollRect = GameObject.Find("Scroll View").GetComponent<ScrollRect>();
        Debug.Log(scrollRect.name);
        List<int> list = new List<int>() { 2 };
        for (int i = list.Count - 1; i >= 0; i--)
        {
            int num = list[i];
            Debug.Log(num);
        }
        string str = "14001";
        // Keeps the last three characters, so "14001" gives "001".
        str = str.Substring(str.Length - 3);
        Debug.Log(str);
        mStopwatch.Start();
        // Sleeps on the main thread, so Start blocks for about a second and the stopwatch logs
        // roughly 1000.
        Thread.Sleep(1000);
        mStopwatch.Stop();
        Debug.Log(" query db time--->" + mStopwatch.ElapsedMilliseconds);
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(" click physics back btn." + KeyCode.Escape);
        }
        if (Input.GetKeyDown(KeyCode.Home))
        {
            Debug.Log(" click physics home btn.");
        }
    }

    IEnumerator MakeBlurUITexture()
    {
        // The capture waits for the end of the frame so that the screen holds the fully rendered
        // image.
        yield return new WaitForEndOfFrame();
        var capTex = GraphicUtilities.CaptureScreenTexture();
        GraphicUtilities.RadialBlurTexture(ref capTex, 0.3f);
        m_effectImg.enabled = true;
        m_effectImg.texture = GraphicUtilities.ConvertToTexture2D(capTex);
        m_DownloadBtn.gameObject.SetActive(false);
        m_ProgressBar.gameObject.SetActive(false);
        m_bg2.gameObject.SetActive(false);
    }

    public void OnClickGo()
    {
        StartCoroutine(MakeBlurUITexture());
        var countTime = 0;
        // The scale reaches 2 over 1 s, while the fade below takes 0.9 s, so the fade finishes
        // first and hides the image before the scaling ends; countTime counts the scale tween's
        // updates.
        m_effectImg.transform.DOScale(2f, 1f).OnUpdate(() =>
        {
            countTime++;
            Debug.Log("fffff");
        }).OnComplete(() =>
        {
            Debug.Log("xxxxxx");
            // Tweens alpha back to 1 over 0.1 s, so the next click starts from an opaque image.
            m_effectImg.GetComponent<RawImage>().DOFade(1, 0.1f);
            m_effectImg.transform.localScale = Vector3.one;
            m_effectImg.enabled = false;
        });
        m_effectImg.GetComponent<RawImage>().DOFade(0.1f, 0.9f).OnComplete(() =>
        {
            Debug.Log("dddd");
            m_effectImg.transform.localScale = Vector3.one;
            m_effectImg.enabled = false;
        });
    }
}
