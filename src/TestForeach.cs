/*
 * Runs unrelated experiments on one behaviour. Start logs rounding, string, time and overload
 * results, starts an audio download coroutine and reads four Live2D mouth parameters, and Update
 * logs those parameters again every frame. Parameterless public methods swap Image materials,
 * toggle a camera layer, reorder siblings, unload scenes or drive the Animator and VoiceEffect.
 * The private test methods and GetClosureFunction show how lambdas capture variables. Update
 * depends on Start having filled m_cubismParameters from the Cubism model found on
 * meshRendererObj.
 */
using Live2D.Cubism.Core;
using Live2D.Cubism.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;
using Tts;
using UnityEngine;
using UnityEngine.Profiling;

public class TestForeach : MonoBehaviour
{
    [SerializeField]
    private GameObject m_test;
    [SerializeField]
    private GameObject mTest;
    [SerializeField]
    private GameObject go;
    [SerializeField]
    private RectTransform rt;

    private CubismParameter[] m_cubismParameters;
    public GameObject meshRendererObj;
    [SerializeField]
    private Image rr;
    [SerializeField]
    private Image m_icon;
    private Material m_cacheMat;

    [SerializeField]
    private Image m_grayImg;

    private IEnumerator iter;

    /// <summary>
    /// Holds the LoadMusicFromUrl enumerator so that coroutine can stop itself by reference through
    /// StopCoroutine.
    /// </summary>
    private IEnumerator m_coroutine;

    private AudioSource mAudioSource;

    [SerializeField]
    private Image m_i;
    [SerializeField]
    private Image m_redPoint;

    public int i1;
    public int i2;

    [SerializeField]
    private GameObject g;
    [SerializeField]
    private GameObject g2;

    private int idleCount;

    private string m_ReachabilityText;

    [SerializeField]
    Animator m_animator;
    /// <summary>
    /// Hash of the Animator parameter "Fade", computed once in Start so OnClickBtn2 does not look
    /// the parameter up by string.
    /// </summary>
    int m_animFade;
    [SerializeField]
    private VoiceEffect m_ve;

    bool m_t1 = false;
    bool m_t2 = false;
    BitArray bitArray = new BitArray(1);
    /// <summary>
    /// Parameter ids looked up on the Cubism model in Start and again in every Update.
    /// </summary>
    private string jawOpen = "jawOpen";
    private string mouthFunnel = "mouthFunnel";
    private string mouthPucker = "mouthPucker";
    private string mouthShrugLower = "mouthShruglower";
    private void Start()
    {
        m_animFade = Animator.StringToHash("Fade");
        iter = bitArray.GetEnumerator();
        float ceilNum = 41.15f;
        // For 41.15 these log 42, 41 and 41.
        UnityEngine.Debug.Log(Mathf.Ceil(ceilNum));
        UnityEngine.Debug.Log(Mathf.Floor(ceilNum));
        UnityEngine.Debug.Log(Mathf.Round(ceilNum));
        string a = 2.ToString();
        UnityEngine.Debug.Log(a);

        bool a1 = false;
        int mType = 1;
        // With mType 1 the first test leaves a1 false and the second makes it true, so true is
        // logged.
        a1 = a1 || (mType == 3);
        a1 = a1 || (mType == 1);
        UnityEngine.Debug.Log(a1);
        // This binds to ABC(int), because C# prefers the overload that needs no default argument,
        // so "ccc" is logged.
        ABC(1);

        mAudioSource = GetComponent<AudioSource>();
        string mp3 = "http://media.example/audio/sample-query.mp3?cache=1";
        // mAudioSource must be set first, because StartCoroutine runs the coroutine up to its
        // first yield at once, and that code calls Stop on it.
        m_coroutine = LoadMusicFromUrl(mp3);
        StartCoroutine(m_coroutine);
        string path = "/var/mobile/Containers/Data/Application/5D8BCA4E-8205-47B2-B3E5-245073345DC8/Documents/prefab/14004_105";
        string documents =
            "/var/mobile/Containers/Data/Application/5D8BCA4E-8205-47B2-B3E5-245073345DC8/Documents/";
        UnityEngine.Debug.Log(documents.Length);
        // The ordinal search finds where "prefab" starts and Substring keeps the rest, giving
        // "prefab/14004_105".
        var x = path.IndexOf("prefab", StringComparison.Ordinal);
        UnityEngine.Debug.Log(x);
        string pre = path.Substring(x);
        UnityEngine.Debug.Log(pre);
        long now = DateTime.Now.Ticks;
        DateTime d0 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Ticks are 100 ns, so dividing by TicksPerMillisecond (10,000) gives milliseconds since
        // 1970; because DateTime.Now is used, the count is in local time rather than UTC.
        long d2 = (now - d0.Ticks) / TimeSpan.TicksPerMillisecond;
        UnityEngine.Debug.LogError(d2);
        string AudioFilterStr1 = @"holiday;geography;astro;science;cityinfo;almanac;stock;htwhys;chengyu;finance;";
        // The list begins with "holiday", so this logs 0.
        int she = AudioFilterStr1.IndexOf("holiday", StringComparison.Ordinal);
        UnityEngine.Debug.LogError(she);
        int abc = 3;
        // ref lets TestAA write back to abc, which goes from 3 to 5, so "=====>5" is logged.
        TestAA(ref abc);
        UnityEngine.Debug.LogError("=====>" + abc);
        // FindCubismModel locates the model from meshRendererObj, and its Parameters array is
        // cached for Update.
        var cubismModel = meshRendererObj.FindCubismModel();
        m_cubismParameters = cubismModel.Parameters;
        CubismParameter a12 = m_cubismParameters.FindById(jawOpen);
        CubismParameter a22 = m_cubismParameters.FindById(mouthFunnel);
        CubismParameter a32 = m_cubismParameters.FindById(mouthPucker);
        CubismParameter a42 = m_cubismParameters.FindById(mouthShrugLower);
        UnityEngine.Debug.LogError(jawOpen + ": " + a12.Value);
        UnityEngine.Debug.LogError(mouthFunnel + ": " + a22.Value);
        UnityEngine.Debug.LogError(mouthPucker + ": " + a32.Value);
        UnityEngine.Debug.LogError(mouthShrugLower + ": " + a42.Value);
    }

    public void TestCubismMouth()
    {
        // Collects the CubismParameter components on this GameObject itself, not on the model, and
        // applies an additive blend of 1.0 to four of them by id.
        var mCubismParameters = GetComponents<CubismParameter>();
        var cubismParameter = mCubismParameters.FindById("Param4");
        cubismParameter.BlendToValue(CubismParameterBlendMode.Additive,1.0f);
        
        var cubismParameter1 = mCubismParameters.FindById("Param43");
        cubismParameter1.BlendToValue(CubismParameterBlendMode.Additive,1.0f);
        
        var cubismParameter2 = mCubismParameters.FindById("Param3");
        cubismParameter2.BlendToValue(CubismParameterBlendMode.Additive,1.0f);
        
        var cubismParameter3 = mCubismParameters.FindById("Param");
        cubismParameter3.BlendToValue(CubismParameterBlendMode.Additive,1.0f);
    }
    
    void TestAA(ref int abc)
    {
        abc = abc + 2;
    }

    public void OnClickMask()
    {
        UnityEngine.Debug.Log("===============================");
    }

    public void OnClick1()
    {
        // A null material makes the Image fall back to the default UI material.
        m_icon.material = null;
    }

    public void OnClick2()
    {
        // Each click builds a new Material from the "UI/Gray" shader.
        m_icon.material = new Material(Shader.Find("UI/Gray"));
    }

    public void OnClickChangeGray()
    {
        Material grayMaterial = new Material(Shader.Find("UI/Gray"));
        m_grayImg.material = grayMaterial;
    }

    public void OnClickChangeNormal()
    {
        m_grayImg.material = null;
    }

    public void OnRemoveScene()
    {
        // Every loaded scene except one named "sceneUI" is queued for asynchronous unload.
        int sceneCount = UnityEngine.SceneManagement.SceneManager.sceneCount;
        for (int j = 0; j < sceneCount; j++)
        {
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(j);
            if (scene.name != "sceneUI")
            {
                UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
            }
        }
    }

    /// <summary>
    /// Downloads an audio clip with WWW and plays it once. Each failure path (a null request, error
    /// text, an exception or a null clip from GetAudioClip) calls StopCoroutine on m_coroutine and
    /// ends. On success it waits for the clip's length before logging and stopping.
    /// </summary>
    private IEnumerator LoadMusicFromUrl(string path)
    {
        // A null or empty url becomes the empty string before the request is built.
        if (string.IsNullOrEmpty(path))
        {
            path = string.Empty;
        }

        mAudioSource.Stop();
        WWW www = new WWW(path);
        yield return www;
        if (www == null)
        {
            this.StopCoroutine(m_coroutine);
            yield break;
        }

        if (www.error != null)
        {
            this.StopCoroutine(m_coroutine);
            yield break;
        }

        var v = WWW.UnEscapeURL(path);
        UnityEngine.Debug.LogError(v);
        AudioClip ac = null;
        try
        {
            ac = www.GetAudioClip();
        }
        catch (Exception e)
        {
            this.StopCoroutine(m_coroutine);
            UnityEngine.Debug.LogError("--->" + e.Message);
            yield break;
        }


        if (ac == null)
        {
            this.StopCoroutine(m_coroutine);
            yield break;
        }

        mAudioSource.clip = ac;
        mAudioSource.Play();
        // Waits for the clip's length in seconds, so the log below fires at about the time
        // playback ends.
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(mAudioSource.clip.length);
        UnityEngine.Debug.Log("---play finish------");
        this.StopCoroutine(m_coroutine);
    }

    public void OnAdd()
    {
        Sprite sprite = Resources.Load<Sprite>("UI/store/" + UniConfig.BIND_PANEL_IMG_PREFIX + 14004);
        m_i.sprite = sprite;
    }

    public void OnBig()
    {
        m_redPoint.rectTransform.sizeDelta = new Vector2(10, 10);
    }

    public void OnClickShow()
    {
        int layer = LayerMask.NameToLayer("Model");
        // Sets the layer's bit in the mask. For example, layer 8 adds 1 << 8 = 256. OnClickHide
        // clears the same bit with AND NOT.
        Camera.main.cullingMask |= 1 << layer;
    }

    public void OnClickHide()
    {
        int layer = LayerMask.NameToLayer("Model");
        Camera.main.cullingMask &= ~(1 << layer);
    }

    private void Onddd(string s)
    {
    }

    public void OnClickB()
    {
        // The sibling index sets UI draw order: a sibling with a higher index is drawn later, on
        // top of those before it.
        g.GetComponent<RectTransform>().SetSiblingIndex(i1);
        g2.GetComponent<RectTransform>().SetSiblingIndex(i2);
    }

    public void OnClickPlay()
    {

        Singleton<LocalAudioPlayer>.Instance.Play("Audio/" + UniConfig.ASR_TIME_OUT_MP3, null);
    }
    public void OnClickBtn()
    {
        // The counter cycles 1, 2, 3, 0: from 3 the increment gives 4, and the modulo wraps it to
        // 0.
        idleCount++;
        idleCount %= 4;
        UnityEngine.Debug.Log("idleCount--->" + idleCount);
    }

    void OnEnable()
    {
    }

    public void OnClickBtn2()
    {
        m_animator.SetInteger(m_animFade, 1);
        m_ve.Show();
    }

    /// <summary>
    /// All ten lambdas capture the single variable j declared outside the loop, so every later call
    /// logs "+++9", its last value.
    /// </summary>
    private void test2()
    {
        int j;
        List<Action> x = new List<Action>();
        for (int i = 0; i < 10; i++)
        {
            j = i;
            x.Add(new Action(() => { UnityEngine.Debug.Log("+++" + j); }));
        }

        foreach (var value in x)
        {
            value();
        }
    }

    /// <summary>
    /// counter is declared once outside the loop, so every lambda sees its final value and all ten
    /// calls log 10.
    /// </summary>
    private void test3()
    {
        List<Action> x1 = new List<Action>();
        {
            int counter = 0;
            while (counter < 10)
            {
                x1.Add(new System.Action(() => UnityEngine.Debug.Log(counter)));
                ++counter;
            }
        }

        foreach (var value in x1)
        {
            value();
        }
    }

    /// <summary>
    /// The lambdas share the block-scoped i, which ends at 5, so all five calls log 5. The second
    /// loop's i is a separate variable.
    /// </summary>
    private void test()
    {
        var actions = new System.Collections.Generic.List<System.Action>();
        {
            int i = 0;
            while (i < 5)
            {
                actions.Add(new System.Action(() => UnityEngine.Debug.Log(i)));
                ++i;
            }
        }
        for (int i = 0; i < 5; ++i)
        {
            actions[i]();
        }
    }

    /// <summary>
    /// The lambda captures val itself, not a copy. With x = 10 it logs 20, then 40 after val
    /// becomes 30, and the returned function keeps using 30.
    /// </summary>
    static Func<int, int> GetClosureFunction()
    {
        int val = 10;

        Func<int, int> echoValue = (x) => { return val + x; };
        UnityEngine.Debug.Log("==1=" + echoValue(10));

        val = 30;
        UnityEngine.Debug.Log("==2=" + echoValue(10));
        return echoValue;
    }

    /// <summary>
    /// Changes made through t reach the caller's object (name "def", age 2). After t is reassigned,
    /// the "fgh" and 3 values go only to a new local object.
    /// </summary>
    void ChangeName(Tx t)
    {
        t.name = "def";
        t.age = 2;
        t = new Tx();
        t.name = "fgh";
        t.age = 3;
    }

    public void FadeOutBtn()
    {
        m_ve.FadeOut();
    }

    public void FadeInBtn()
    {
        m_ve.FadeIn();
    }

    /// <summary>
    /// Runs only when b is passed explicitly, for example ABC(1, 2), which logs "aaa" and returns
    /// false.
    /// </summary>
    bool ABC(int i, int b = 2)
    {
        UnityEngine.Debug.Log("aaa");
        return false;
    }

    void ABC(int i)
    {
        UnityEngine.Debug.Log("ccc");
    }

    /// <summary>
    /// Runs every frame after Start has cached m_cubismParameters and logs the current value of the
    /// four mouth parameters.
    /// </summary>
    void Update()
    {
        CubismParameter a1 = m_cubismParameters.FindById(jawOpen);
        CubismParameter a2 = m_cubismParameters.FindById(mouthFunnel);
        CubismParameter a3 = m_cubismParameters.FindById(mouthPucker);
        CubismParameter a4 = m_cubismParameters.FindById(mouthShrugLower);
        UnityEngine.Debug.LogError(jawOpen + ": " + a1.Value);
        UnityEngine.Debug.LogError(mouthFunnel + ": " + a2.Value);
        UnityEngine.Debug.LogError(mouthPucker + ": " + a3.Value);
        UnityEngine.Debug.LogError(mouthShrugLower + ": " + a4.Value);
        
        List<string> a = new List<string>();
        return;
    }

    /// <summary>
    /// Each pass waits for t2, which yields one frame, so the message is logged once per frame
    /// until m_t1 becomes true.
    /// </summary>
    IEnumerator t1()
    {
        while (!m_t1)
        {
            yield return StartCoroutine(t2());
            UnityEngine.Debug.Log("============IEnumerator t1()============");
        }
    }

    IEnumerator t2()
    {
        yield return null;
    }

    /// <summary>
    /// Reference type that ChangeName uses to show which changes made through a parameter reach the
    /// caller.
    /// </summary>
    private class Tx
    {
        public string name;
        public int age;
    }
}
