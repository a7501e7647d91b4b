/*
 * Runs the main avatar scene, covering UI buttons, red points, the store and bag panels, the scene
 * and effect prefabs around the model, and pause/resume handling. Awake docks the shared music
 * panel under the canvas and turns off the camera's Cinemachine brain. Start then takes one of two
 * paths: the wallpaper-process path loads the scene and effect, hides the UI and returns, while
 * the normal path also registers dispatcher listeners, fills the score texts, refreshes red points
 * and loads fonts. The two lists m_unloadGameObject and m_unloadEffectGameObject hold the live
 * scene and effect instances, so each switch destroys the old one before the new asset loads.
 * SetTouch turns avatar interaction off while a panel is open and back on when it closes, and
 * m_initFinish and m_isGuideShow gate the click handlers.
 */
using ASR;
using Cinemachine;
using DG.Tweening;
using jce;
using Live2D.Cubism.Framework.Raycasting;
using Manager.TouchManager;
using ModelAnimation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Tts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitScene : MonoBehaviour {
    /// <summary>
    /// Tag passed to the LogUtils calls in this class so their lines can be filtered together.
    /// </summary>
    private const string TAG = "syvenex debug Unity InitScene ";

    /// <summary>
    /// Full-screen RawImage taken from the "Effect" child of the UIEffect object. ShowAvatarEffect
    /// assigns it before starting MakeBlurUITexture, which writes the blurred capture into it after
    /// the frame ends.
    /// </summary>
    private RawImage mEffect;
    /// <summary>
    /// Set once scene-2 initialisation has run from either the DOScale update callback or its
    /// completion callback, so one tween triggers it at most once.
    /// </summary>
    private bool isLoaded;
    [SerializeField]
    private Text m_scoreText;
    /// <summary>
    /// Counts DOScale update ticks. ShowAvatarEffect resets it to 0 before starting the tween.
    /// </summary>
    private int mCountTime;
    [SerializeField]
    private StorePanel m_storePanel;
    [SerializeField]
    private GameObject m_uiCanvas;
    [SerializeField]
    private GameObject m_shopBtn;
    [SerializeField]
    private Text m_intimacyTxt;
    [SerializeField]
    private GameObject m_guidePanel;
    [SerializeField]
    private GameObject m_guideShopPanel;

    [SerializeField]
    private GameObject m_bgCanvas;
    [SerializeField]
    private RawImage m_loadingAvatarEffect;
    [SerializeField]
    private Image m_redPoint;
    [SerializeField]
    private Image m_abilityRedPoint;
    [SerializeField]
    private Image m_wupinRedPoint;
    [SerializeField]
    private Image m_texiaoRedPoint;
    [SerializeField]
    private GameObject m_switchBtn;

    /// <summary>
    /// Tab the store opens on. OnClickShopBtn sends it with on_set_toggle, hiding the shop and a
    /// bot update reset it to GIFT, and on_open_shop, on_reset_shop_tab and on_dance overwrite it.
    /// </summary>
    private UniConfig.ITEM_TYPE m_openTab = UniConfig.ITEM_TYPE.GIFT;

    /// <summary>
    /// True while the guide panel is shown. While it is set, the click handlers dispatch a
    /// guide-step event and return instead of doing their own work.
    /// </summary>
    private bool m_isGuideShow;
    /// <summary>
    /// Gate for the score, intimacy and shop clicks. Start and OnUpdateAccountInfo set it to true,
    /// and nothing in this class sets it back to false.
    /// </summary>
    private bool m_initFinish;

    /// <summary>
    /// While true, OnClickShopBtn returns without opening the store.
    /// </summary>
    private bool m_isRecordAnimShow;

    /// <summary>
    /// Loading overlay created lazily by OnShowLoading on first use and reused after that.
    /// </summary>
    private GameObject m_loadingGo;
    /// <summary>
    /// Snapshot of the objects tagged UI_Button, taken once in Start. Objects tagged later are not
    /// in it, so OnHideUI does not toggle them.
    /// </summary>
    private GameObject[] m_uiGoArr;
    /// <summary>
    /// Last bag item panel instantiated by OnClickWuPinBtn. HasStorePanel counts it as open until
    /// it is destroyed, because Unity's overloaded == then reports it as null.
    /// </summary>
    private GameObject m_bagItemPanel;

    /// <summary>
    /// Last scene/effect panel instantiated by OnClickTeXiaoBtn, checked by HasStorePanel the same
    /// way as m_bagItemPanel.
    /// </summary>
    private GameObject m_sceneEffectPanel;

    /// <summary>
    /// Instantiated scene prefab. A switch destroys element 0 and clears the list before loading
    /// the replacement, and the load callback then appends the new instance.
    /// </summary>
    private List<GameObject> m_unloadGameObject = new List<GameObject>();
    /// <summary>
    /// Instantiated effect prefab, handled like m_unloadGameObject: element 0 is destroyed and the
    /// list cleared before a new effect is added or when the effect is removed.
    /// </summary>
    private List<GameObject> m_unloadEffectGameObject = new List<GameObject>();
    public AndroidJavaObject AdLocusJo = null;

    /// <summary>
    /// Clears colour and depth to transparent black before the first draw. Outside the scene named
    /// Default it runs the scene manager's second init right away.
    /// </summary>
    private void Awake() {
        GL.Clear(true, true, Vector4.zero);
        string scene = SceneManager.GetActiveScene().name;
        LogUtils.i(TAG, "current scene name = " + scene);
        if (!scene.Equals("Default")) {
            UASceneManager.self.InitScene2();
        }
        BridgeUtils.SetOutterMainfFrameVisble(true);
        // The canvas is looked up by name, so a GameObject named "Canvas" must exist; otherwise
        // the SetParent call below throws NullReferenceException.
        GameObject uiCanvasGo = GameObject.Find("Canvas");
        GameObject musicPanelGo = GameObject.FindGameObjectWithTag("MusicPanel");
        // Reuses a music panel already tagged in the scene, and only loads a new one from local
        // resources when none is found.
        if (musicPanelGo == null) {
            musicPanelGo = (GameObject)ResourceUtils.loadResouceLocal("MusicPannel", string.Empty, "GameObject");
        }
        musicPanelGo.transform.SetParent(uiCanvasGo.transform);
        musicPanelGo.transform.localScale = Vector3.one;
        musicPanelGo.transform.localRotation = Quaternion.identity;
        PlayPannel playPannel = musicPanelGo.GetComponent<PlayPannel>();
        RectTransform rectTransform = musicPanelGo.GetComponent<RectTransform>();
        // Puts the panel 120 units above its anchor, after which HideFirst sets its initial hidden
        // state.
        rectTransform.anchoredPosition = new Vector2(0f, 120f);
        playPannel.HideFirst();
        BridgeUtils.ReportClick("-1", 100);
        // With the brain disabled, Cinemachine no longer moves the main camera. The GetComponent
        // result is used directly, so a camera tagged MainCamera must carry a CinemachineBrain.
        GameObject mainCameraGo = GameObject.FindWithTag("MainCamera");
        if (mainCameraGo) {
            Cinemachine.CinemachineBrain cinemachineBrain = mainCameraGo.GetComponent<Cinemachine.CinemachineBrain>();
            cinemachineBrain.enabled = false;
        }
    }

    /// <summary>
    /// Waits for the end of the frame so EffectOri has been drawn, copies its texture into a
    /// RenderTexture, applies a radial blur of strength 0.3, and stores the result as a Texture2D
    /// on mEffect. The "as Texture2D" cast yields null when the source texture is of another type.
    /// </summary>
    IEnumerator MakeBlurUITexture() {
        GameObject effect = GameObject.FindWithTag("UIEffect");
        yield return new WaitForEndOfFrame();
        RenderTexture capTex = GraphicUtilities.ConvertToRenderTexture(
                effect.transform.Find("EffectOri").GetComponent<RawImage>().texture as Texture2D);
        GraphicUtilities.RadialBlurTexture(ref capTex, 0.3f);
        mEffect.texture = GraphicUtilities.ConvertToTexture2D(capTex);
    }

    /// <summary>
    /// When GO_TO_CHARACTER_PANEL is false, it only runs scene-2 init (outside Default) and
    /// returns. Otherwise it sizes both effect images to the screen, starts the blur capture, and
    /// runs two tweens in parallel: a 0.7 s scale to 1.7 and a 0.6 s fade to 0.1 alpha.
    /// </summary>
    void ShowAvatarEffect() {
        string scene = SceneManager.GetActiveScene().name;
        LogUtils.i(TAG, "current scene name = " + scene);
        if (!UniConfig.GO_TO_CHARACTER_PANEL) {
            if (!scene.Equals("Default")) {
                UASceneManager.self.InitScene2();
                BridgeUtils.SetOutterMainfFrameVisble(true);
            }
            return;
        }
        LogUtils.i(TAG, " play effect and load scene");

        GameObject effect = GameObject.FindWithTag("UIEffect");
        RawImage resultEffect = effect.transform.Find("EffectOri").GetComponent<RawImage>();
        resultEffect.rectTransform.sizeDelta
            = new Vector2(Screen.width, Screen.height);
        mEffect = effect.transform.Find("Effect").GetComponent<RawImage>();
        mEffect.rectTransform.sizeDelta
            = new Vector2(Screen.width, Screen.height);
        mEffect.enabled = true;
        StartCoroutine(MakeBlurUITexture());

        mCountTime = 0;
        // Scene init is triggered on the 7th update tick. At 60 fps that is about 0.12 s into the
        // 0.7 s tween. If the tween ends before 7 ticks, the OnComplete branch runs it instead,
        // and isLoaded keeps it to a single call.
        mEffect.transform.DOScale(1.7f, 0.7f).OnUpdate(() => {
            mCountTime++;
            LogUtils.i(TAG, " DOScale update" + mCountTime);
            if (mCountTime >= 7 && !isLoaded) {
                if (!scene.Equals("Default")) {
                    LogUtils.i(TAG, " ===InitScene2=111=");
                    UASceneManager.self.InitScene2();
                    BridgeUtils.SetOutterMainfFrameVisble(true);
                }
                isLoaded = true;
            }
        }).OnComplete(() => {
            LogUtils.i(TAG, " DOScale finish");
            // The 0.6 s fade finishes before this 0.7 s scale, so by the time this runs mEffect is
            // already disabled. Fading back to alpha 1 leaves it opaque for the next time it is
            // enabled.
            mEffect.GetComponent<RawImage>().DOFade(1f, 0.1f);
            mEffect.transform.localScale = Vector3.one;
            if (!isLoaded) {
                if (!scene.Equals("Default")) {
                    LogUtils.i(TAG, " ===InitScene2=222=");
                    UASceneManager.self.InitScene2();
                    BridgeUtils.SetOutterMainfFrameVisble(true);
                }
                isLoaded = true;
            }
        });
        // Fades the image to alpha 0.1 over 0.6 s, then resets its scale and disables it. This
        // ends before the scale tween's completion callback above.
        mEffect.GetComponent<RawImage>().DOFade(0.1f, 0.6f).OnComplete(() => {
            LogUtils.i(TAG, " DOFade finish");
            mEffect.transform.localScale = Vector3.one;
            mEffect.enabled = false;
        });
    }

    /// <summary>
    /// The database is opened before any data is read. In the wallpaper process it disables the
    /// Cinemachine brain and post-processing, loads the scene and effect, hides the UI canvas and
    /// returns before InitEvent, so no dispatcher listeners are added on that path.
    /// </summary>
    private void Start() {
        m_uiGoArr = GameObject.FindGameObjectsWithTag("UI_Button");
        m_initFinish = true;
        LogUtils.i(TAG, "initScene start......");
        UASceneManager.self.OpenDb();
        bool inWallPaper = PelneTroBridge.GetInstance().isWallPaperProcess();
        if (inWallPaper) {
            LogUtils.i(TAG, "it is in wallpaper process.....");
            GameObject mainCamera = UnityEngine.Camera.main.gameObject;
            CinemachineBrain cinemachineBrain = mainCamera.GetComponent<CinemachineBrain>();
            PostProcessingBehaviour postProcessingBehaviour = mainCamera.GetComponent<PostProcessingBehaviour>();
            cinemachineBrain.enabled = false;
            postProcessingBehaviour.enabled = false;
            LoadSceneAndEffect();
            OnHideAllUI(true);
            return;
        }
        // The normal path also switches post-processing off, before listeners are registered.
        UnityEngine.Camera.main.GetComponent<PostProcessingBehaviour>().enabled = false;
        InitEvent();
        RoleUIManager.GetInstance().RequestRoleInfo();
        OnHideAllUI(true);
        // Score and intimacy come from cached user info. Appending string.Empty turns the number
        // into text.
        m_scoreText.text = UInfoUtils.GetScore() + string.Empty;
        if (m_intimacyTxt) {
            m_intimacyTxt.text = UInfoUtils.GetIntimacy() + string.Empty;
        }
        PelneTroBridge.GetInstance().lbsData = PelneTroBridge.GetInstance().GetSyncLBSData();
        CheckAllRedPointToShow();
        // Sends on_back_disable with false when the scene opens.
        EventDispatcher.Instance.Dispatch<bool>("on_back_disable", false);
        BeconReport("avatar_exposure");
        LoadFont();
        LoadSceneAndEffect();
        // Each red point is set to 6×6 units at (15.6, 28.5) from its anchor.
        // CheckAllRedPointToShow only changes their active state, so this geometry applies
        // whenever they are shown.
        m_redPoint.rectTransform.sizeDelta = new Vector2(6, 6);
        m_redPoint.rectTransform.anchoredPosition = new Vector2(15.6f, 28.5f);

        m_abilityRedPoint.rectTransform.sizeDelta = new Vector2(6, 6);
        m_abilityRedPoint.rectTransform.anchoredPosition = new Vector2(15.6f, 28.5f);

        m_wupinRedPoint.rectTransform.sizeDelta = new Vector2(6, 6);
        m_wupinRedPoint.rectTransform.anchoredPosition = new Vector2(15.6f, 28.5f);

        m_texiaoRedPoint.rectTransform.sizeDelta = new Vector2(6, 6);
        m_texiaoRedPoint.rectTransform.anchoredPosition = new Vector2(15.6f, 28.5f);
    }

    /// <summary>
    /// Each listener added here has a matching RemoveListener in RemoveEvent with the same event
    /// name and generic arguments. A listener added here without a matching removal would stay on
    /// the dispatcher after this object is destroyed.
    /// </summary>
    private void InitEvent() {
        EventDispatcher.Instance.AddListener("on_update_account_info", OnUpdateAccountInfo);
        EventDispatcher.Instance.AddListener<bool>("on_hide_scene_ui", OnHideUI);
        EventDispatcher.Instance.AddListener("on_click_record_btn", OnHideShopBtn);
        EventDispatcher.Instance.AddListener("on_show_shop_btn", OnShowShopBtn);
        EventDispatcher.Instance.AddListener("on_dance", OnShowDanceTab);
        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_hide_shop", OnHideShopFromOther);
        EventDispatcher.Instance.AddListener<bool>("on_hide_touch", OnHideTouch);
        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_reset_shop_tab", OnResetShopTab);
        EventDispatcher.Instance.AddListener<bool>("on_guide", OnShowGuidePanel);
        EventDispatcher.Instance.AddListener<bool>("on_shop_guide", OnShowShopGuidePanel);
        EventDispatcher.Instance.AddListener<bool>("on_screen_state_changed", OnScreenStateChange);
        EventDispatcher.Instance.AddListener<bool>("on_show_loading", OnShowLoading);
        EventDispatcher.Instance.AddListener<string>("usr_login", OnLogin);
        EventDispatcher.Instance.AddListener("on_login_success", OnLoginSuccess);
        EventDispatcher.Instance.AddListener<bool>("on_record_anim_show", OnRecordAnimShow);
        EventDispatcher.Instance.AddListener("on_avatar_load_anim_finish", OnAvatarLoadAnimFinish);
        EventDispatcher.Instance.AddListener<int, UniConfig.ITEM_TYPE, bool>("on_item_redpoint", OnRedPoint);
        EventDispatcher.Instance.AddListener<AvataUserInfo>("on_switch_robot", OnSwitchSuccess);
        EventDispatcher.Instance.AddListener<int>("on_update_botId", OnUpdateBotId);
        EventDispatcher.Instance.AddListener("on_start_asr_for_ios", OnActiveActionEnd);
        EventDispatcher.Instance.AddListener("on_change_role_from_android", OnChangeRoleFromAndroid);

        // The scene load and unload hooks only write log lines.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnLoaded;

        EventDispatcher.Instance.AddListener<UniConfig.ITEM_TYPE>("on_open_shop", OnOpenShop);
        EventDispatcher.Instance.AddListener<AvataUserInfo, string, string>("on_set_scene_effect_success", OnSetSceneAndEffect);
        EventDispatcher.Instance.AddListener<int, int, string>("on_update_ability_red_point", OnUpdateAbilityRedPoint);
        EventDispatcher.Instance.AddListener<bool>("on_hide_all_scene_ui", OnHideAllUI);
        EventDispatcher.Instance.AddListener("on_set_wall_paper", OnSetWallPaper);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
        LogUtils.i(TAG, scene.name + "---load scene---" + loadSceneMode);
    }

    private void OnSceneUnLoaded(Scene scene) {
        LogUtils.i(TAG, scene.name + "--unload scene----");
    }

    /// <summary>
    /// Called from OnDestroy. The generic arguments must match those used in InitEvent for each
    /// removal to find its listener.
    /// </summary>
    private void RemoveEvent() {
        EventDispatcher.Instance.RemoveListener("on_update_account_info", OnUpdateAccountInfo);
        EventDispatcher.Instance.RemoveListener<bool>("on_hide_scene_ui", OnHideUI);
        EventDispatcher.Instance.RemoveListener("on_click_record_btn", OnHideShopBtn);
        EventDispatcher.Instance.RemoveListener("on_show_shop_btn", OnShowShopBtn);
        EventDispatcher.Instance.RemoveListener("on_dance", OnShowDanceTab);
        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_hide_shop", OnHideShopFromOther);
        EventDispatcher.Instance.RemoveListener<bool>("on_hide_touch", OnHideTouch);
        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_reset_shop_tab", OnResetShopTab);
        EventDispatcher.Instance.RemoveListener<bool>("on_guide", OnShowGuidePanel);
        EventDispatcher.Instance.RemoveListener<bool>("on_shop_guide", OnShowShopGuidePanel);
        EventDispatcher.Instance.RemoveListener<bool>("on_screen_state_changed", OnScreenStateChange);
        EventDispatcher.Instance.RemoveListener<bool>("on_show_loading", OnShowLoading);
        EventDispatcher.Instance.RemoveListener<string>("usr_login", OnLogin);
        EventDispatcher.Instance.RemoveListener("on_login_success", OnLoginSuccess);
        EventDispatcher.Instance.RemoveListener<bool>("on_record_anim_show", OnRecordAnimShow);
        EventDispatcher.Instance.RemoveListener("on_avatar_load_anim_finish", OnAvatarLoadAnimFinish);
        EventDispatcher.Instance.RemoveListener<int, UniConfig.ITEM_TYPE, bool>("on_item_redpoint", OnRedPoint);
        EventDispatcher.Instance.RemoveListener<AvataUserInfo>("on_switch_robot", OnSwitchSuccess);
        EventDispatcher.Instance.RemoveListener<int>("on_update_botId", OnUpdateBotId);
        EventDispatcher.Instance.RemoveListener("on_start_asr_for_ios", OnActiveActionEnd);
        EventDispatcher.Instance.RemoveListener("on_change_role_from_android", OnChangeRoleFromAndroid);

        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnLoaded;
        EventDispatcher.Instance.RemoveListener<UniConfig.ITEM_TYPE>("on_open_shop", OnOpenShop);
        EventDispatcher.Instance.RemoveListener<AvataUserInfo, string, string>("on_set_scene_effect_success", OnSetSceneAndEffect);
        EventDispatcher.Instance.RemoveListener<int, int, string>("on_update_ability_red_point", OnUpdateAbilityRedPoint);
        EventDispatcher.Instance.RemoveListener<bool>("on_hide_all_scene_ui", OnHideAllUI);

        EventDispatcher.Instance.RemoveListener("on_set_wall_paper", OnSetWallPaper);
    }

    /// <summary>
    /// Queues the desktop-button path (network check and check for owning item 50102) on the
    /// main-thread queue.
    /// </summary>
    private void OnSetWallPaper() {
        Loom.QueueOnMainThread(() => {
            OnClickDesktopBtn();
        });
    }

    /// <summary>
    /// Passing true deactivates the whole UI canvas and passing false activates it. It does nothing
    /// while m_uiCanvas is unassigned.
    /// </summary>
    private void OnHideAllUI(bool flag) {
        LogUtils.i(TAG, "-------OnHideAllUI--------" + flag);
        if (m_uiCanvas != null) {
            m_uiCanvas.gameObject.SetActive(!flag);
        }
    }

    /// <summary>
    /// Instantiates the full-screen node under the object tagged UICanvas. Zeroing offsetMin and
    /// offsetMax makes the rect match its anchors, so with stretch anchors it fills the parent.
    /// </summary>
    private void LoadFullScreenPanelNode() {
        GameObject uiCanvasGo = GameObject.FindGameObjectWithTag("UICanvas");
        GameObject fullScreanNode = (GameObject)ResourceUtils.loadResouceLocal("FullScreenPanelNode", string.Empty, "GameObject");
        fullScreanNode.transform.SetParent(uiCanvasGo.transform);
        fullScreanNode.transform.localPosition = new Vector3(0f, 0f, 0f);
        fullScreanNode.transform.localRotation = Quaternion.identity;
        fullScreanNode.transform.localScale = Vector3.one;

        RectTransform fsRectTransform = fullScreanNode.GetComponent<RectTransform>();
        fsRectTransform.anchoredPosition = Vector2.zero;
        {
            fsRectTransform.offsetMin = Vector2.zero;
            fsRectTransform.offsetMax = Vector2.zero;
        }
    }

    /// <summary>
    /// The sender passes the previous scene and effect ids, and aui carries the new ones. The
    /// reload decision compares those ids, but the asset that gets loaded is the id UInfo reports.
    /// Everything runs on the main-thread queue.
    /// </summary>
    private void OnSetSceneAndEffect(AvataUserInfo aui, string curScene, string curEffect) {
        Loom.QueueOnMainThread(
            () => {
                string newScene = aui.lastUsedSceneId;
                string newEffect = aui.lastUsedEffectId;
                // Only the main process calls SaveInfoForApp. The wallpaper-process branch is
                // empty.
                bool inWallPaper = PelneTroBridge.GetInstance().isWallPaperProcess();
                if (inWallPaper) {

                }
                else {
                    UASceneManager.self.SaveInfoForApp();
                }
                UInfo uinfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                AvatarInfo curAvatarInfo = UASceneManager.self.GetCurAvatarInfo();
                LogUtils.i(TAG, "curScene: " + curScene + ", newScene: " + newScene + ", curEffect: " + curEffect + ", newEffect: " + newEffect);
                // Example: curScene "a" and newScene "b" destroys the current scene instance and
                // loads the new one. An empty newScene leaves the scene unchanged, because scenes
                // have no clear-on-empty case.
                if (!string.Equals(curScene, newScene) && (!string.IsNullOrEmpty(newScene))) {
                    if (m_unloadGameObject.Count > 0) {
                        GameObject.DestroyImmediate(m_unloadGameObject[0]);
                        m_unloadGameObject.Clear();
                    }
                    AssetManager.Instance.LoadAsset(uinfo.GetSceneId(), uinfo.GetSceneId(),
                        ResourceUtils.GetResPathStr(curAvatarInfo.botId, curAvatarInfo.avcVersion), typeof(GameObject),
                        (obj) => {
                            LogUtils.i(TAG, " scene--> " + uinfo.GetSceneId() + " res load finish!!!");
                            // Only the first loaded asset is instantiated. If the instance has a
                            // Canvas, its worldCamera is set to the main camera so a camera-space
                            // canvas renders through it.
                            GameObject newSceneGo = (GameObject)GameObject.Instantiate(obj[0]);
                            m_unloadGameObject.Add(newSceneGo);
                            Canvas newSceneCanvas = newSceneGo.GetComponent<Canvas>();
                            if (newSceneCanvas != null) {
                                newSceneCanvas.worldCamera = UnityEngine.Camera.main;
                            }
                        });
                }
                // Same rule for effects: the effect reloads only when the id changed to a
                // non-empty value.
                if (!string.Equals(curEffect, newEffect) && (!string.IsNullOrEmpty(newEffect))) {
                    if (m_unloadEffectGameObject.Count > 0) {
                        GameObject.DestroyImmediate(m_unloadEffectGameObject[0]);
                        m_unloadEffectGameObject.Clear();
                    }
                    AssetManager.Instance.LoadAsset(uinfo.GetEffectId(), uinfo.GetEffectId(),
                        ResourceUtils.GetResPathStr(curAvatarInfo.botId, curAvatarInfo.avcVersion), typeof(GameObject),
                        (obj) => {
                            LogUtils.i(TAG, " effect--> " + uinfo.GetEffectId() + " res load finish!!!");
                            GameObject newEffectGo = (GameObject)GameObject.Instantiate(obj[0]);
                            m_unloadEffectGameObject.Add(newEffectGo);
                        });
                }
                // An empty new effect id removes the current effect instance without loading
                // anything.
                if (string.IsNullOrEmpty(newEffect)) {
                    LogUtils.i(TAG, "clear effect....");
                    if (m_unloadEffectGameObject.Count > 0) {
                        GameObject.DestroyImmediate(m_unloadEffectGameObject[0]);
                        m_unloadEffectGameObject.Clear();
                    }
                }
            }
        );
    }

    /// <summary>
    /// In the wallpaper process the ids come from the wallpaper cache, otherwise from UInfo. The
    /// asset path is always built from the current avatar's botId and avcVersion. New instances are
    /// appended without destroying earlier ones, and Start calls this once on either path.
    /// </summary>
    private void LoadSceneAndEffect() {
        UInfo uinfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        AvatarInfo curAvatarInfo = UASceneManager.self.GetCurAvatarInfo();
        string sceneId = string.Empty;
        string effectId = string.Empty;
        bool inWallPaper = PelneTroBridge.GetInstance().isWallPaperProcess();
        int botIdFromCache = 0;
        if (inWallPaper) {
            WallpaperInfo wallpaperInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
            botIdFromCache = wallpaperInfo.botId;
            sceneId = wallpaperInfo.sceneId;
            effectId = wallpaperInfo.effectId;
            LogUtils.i(TAG, "wallpaper process--->sceneId: " + sceneId + ", effectId: " + effectId);
        }
        else {
            botIdFromCache = uinfo.GetBotId();
            sceneId = uinfo.GetSceneId();
            effectId = uinfo.GetEffectId();
            LogUtils.i(TAG, "main process--->sceneId: " + sceneId + ", effectId: " + effectId);
        }
        // Empty ids skip the load, so having no scene or no effect is allowed.
        if (!string.IsNullOrEmpty(sceneId)) {
            LogUtils.i(TAG, "scene--->" + sceneId);
            AssetManager.Instance.LoadAsset(sceneId, sceneId,
                   ResourceUtils.GetResPathStr(curAvatarInfo.botId, curAvatarInfo.avcVersion), typeof(GameObject),
                   (obj) => {
                       LogUtils.i(TAG, " scene--> " + sceneId + " res load finish!!!");
                       GameObject sceneGo = (GameObject)GameObject.Instantiate(obj[0]);
                       m_unloadGameObject.Add(sceneGo);
                       Canvas newSceneCanvas = sceneGo.GetComponent<Canvas>();
                       if (newSceneCanvas != null) {
                           newSceneCanvas.worldCamera = UnityEngine.Camera.main;
                       }
                   });
        }
        if (!string.IsNullOrEmpty(effectId)) {
            AssetManager.Instance.LoadAsset(effectId, effectId,
                ResourceUtils.GetResPathStr(curAvatarInfo.botId, curAvatarInfo.avcVersion), typeof(GameObject),
                (obj) => {
                    LogUtils.i(TAG, " effect--> " + effectId + " res load finish!!!");
                    GameObject effectGo = (GameObject)GameObject.Instantiate(obj[0]);
                    m_unloadEffectGameObject.Add(effectGo);
                });
        }
        // For these two bots the camera becomes orthographic with size 0.42. That is half the
        // visible height, so 0.84 world units are shown vertically. The camera is turned 180°
        // about Y, placed at z = 6, and has its Cinemachine brain disabled so nothing moves it
        // back.
        if (botIdFromCache == UniConfig.BOTID_UKYO || botIdFromCache == UniConfig.BOTID_NAKORURU) {
            UnityEngine.Camera.main.orthographic = true;
            UnityEngine.Camera.main.orthographicSize = 0.42f;
            UnityEngine.Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);
            UnityEngine.Camera.main.transform.localPosition = new Vector3(-0.017f, -0.692f, 6);
            UnityEngine.Camera.main.GetComponent<CinemachineBrain>().enabled = false;
            UnityEngine.Camera.main.GetComponent<PostProcessingBehaviour>().enabled = false;
        }
        // Post-processing is disabled for every bot, not just the two above.
        UnityEngine.Camera.main.GetComponent<PostProcessingBehaviour>().enabled = false;
    }

    /// <summary>
    /// Passing true to GetComponentsInChildren includes inactive children, so texts in hidden tabs
    /// also get the font. The number font is applied to the intimacy and score texts only.
    /// </summary>
    private void LoadFont() {
        Font sdk = (Font)Resources.Load("Font/fangzhenglantinghei");
        Text[] storeTexts = m_storePanel.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < storeTexts.Length; i++) {
            storeTexts[i].font = sdk;
        }
        Text[] guideShopTexts = m_guideShopPanel.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < guideShopTexts.Length; i++) {
            guideShopTexts[i].font = sdk;
        }
        Font num = (Font)Resources.Load("Font/DIN Alternate Bold");
        m_intimacyTxt.font = num;
        m_scoreText.font = num;
    }

    /// <summary>
    /// Stores the requested tab, then goes through the same gates as the shop button: init, guide
    /// and recording.
    /// </summary>
    private void OnOpenShop(UniConfig.ITEM_TYPE type) {
        Loom.QueueOnMainThread(
            () => {
                m_openTab = type;
                OnClickShopBtn();
            }
        );
    }

    /// <summary>
    /// Indexes element 0 without a count check, so the scene list must hold an instance or this
    /// throws ArgumentOutOfRangeException. It then loads the "nvpuzhuanshu" asset for the current
    /// avatar.
    /// </summary>
    private void OnChangeSceneModel(string sceneModelName) {
        GameObject.DestroyImmediate(m_unloadGameObject[0]);
        m_unloadGameObject.Clear();
        AvatarInfo curAvatarInfo = UASceneManager.self.GetCurAvatarInfo();
        AssetManager.Instance.LoadAsset("nvpuzhuanshu", "nvpuzhuanshu",
                ResourceUtils.GetResPathStr(curAvatarInfo.botId, curAvatarInfo.avcVersion), typeof(GameObject),
                (myasset) => {
                    LogUtils.i(TAG, " scene res load finish!!!-->" + myasset[0].name);
                    GameObject sceneGo = (GameObject)GameObject.Instantiate(myasset[0]);
                    m_unloadGameObject.Add(sceneGo);
                });
    }

    /// <summary>
    /// Only logs, from the main-thread queue.
    /// </summary>
    private void OnChangeRoleFromAndroid() {
        Loom.QueueOnMainThread(
            () => {
                LogUtils.i(TAG, "change role()--called from android.......");
            }
        );
    }

    /// <summary>
    /// Returns after logging when no wallpaper info is cached. Otherwise it passes the cached bot
    /// id to the bridge as a string.
    /// </summary>
    private void OnClickWallpaper() {
        BeconReport("press_to_wallpaper");
        LogUtils.i(TAG, "--OnClickWallpaper---");
        WallpaperInfo wallpaperInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
        if (wallpaperInfo == null) {
            LogUtils.e(TAG, "wallpaper info is null...");
            return;
        }
        int botid = wallpaperInfo.botId;
        PelneTroBridge.GetInstance().setWallPaper(botid + "");
    }

    /// <summary>
    /// Stretches the role switch panel over the UI canvas and disables avatar touch while it is
    /// shown.
    /// </summary>
    private void OnRolesInfoUpdate() {
        LogUtils.i(TAG, "OnRolesInfoUpdate invoke!");
        GameObject roleSwitchPannel = (GameObject)ResourceUtils.loadResouceLocal("roleSwitchPannel", string.Empty, "GameObject");
        roleSwitchPannel.transform.SetParent(m_uiCanvas.transform);
        roleSwitchPannel.transform.localPosition = new Vector3(0f, 0f, 0f);
        roleSwitchPannel.transform.localRotation = Quaternion.identity;
        roleSwitchPannel.transform.localScale = Vector3.one;

        RectTransform rectTransform = roleSwitchPannel.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector2.zero;
        {
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
        }
        SetTouch(false);
    }

    private void OnActiveActionEnd() {
        Loom.QueueOnMainThread(
            () => {
                StartASRForIOS();
            }
        );
    }

    /// <summary>
    /// A bot id that differs from UniConfig.BOTID reloads UAMain from scratch and stops. For the
    /// same bot it runs the resume sequence: red points, hide loading, LBS refresh, audio and ASR
    /// stop, re-login, tab reset, guide close, touch state, and restoring the idle animation.
    /// </summary>
    private void OnUpdateBotId(int botIdFromServer) {
        Loom.QueueOnMainThread(() => {
            LogUtils.i(TAG, "OnUpdateBotId--->" + botIdFromServer);
            if (botIdFromServer != UniConfig.BOTID) {
                SceneManager.LoadScene("UAMain");
                return;
            }
            CheckAllRedPointToShow();
            EventDispatcher.Instance.Dispatch<bool>("on_show_loading", false);
            StartASRForIOS();
            PelneTroBridge.GetInstance().lbsData = PelneTroBridge.GetInstance().GetSyncLBSData();
            BeconReport("avatar_exposure");
            PelneTroBridge.GetInstance().PauseM4AAudio();
            GameObject asrManager = GameObject.Find("AsrManager");
            // A GameObject named AsrManager carrying an ASRVoiceBehaviour must exist. Only the
            // manager it returns is null-checked.
            ASRManager asrManagerInstance = asrManager.GetComponent<ASRVoiceBehaviour>().GetASRManager();
            if (asrManagerInstance != null) {
                asrManagerInstance.StopAll(true);
            }
            EventDispatcher.Instance.Dispatch("on_stop_mp3");
            LogUtils.i(TAG, "Application is resumed--" + UInfoUtils.GetUid());
            LoadingUIManager.GetInstance().SendLoginRequest(UniConfig.BOTID, UInfoUtils.GetUid());
            m_openTab = UniConfig.ITEM_TYPE.GIFT;
            PelneTroBridge.GetInstance().SetRightSwipe(false);

            m_guidePanel.SetActive(false);
            m_isGuideShow = false;
            bool hasTopPanel = UIManager.GetInstance().HasTopPanel();
            bool hasStorePanel = HasStorePanel();
            // Touch is re-enabled only when there is no top panel, no store/bag/effect panel and
            // no role panel. Any one of them keeps it off.
            if (!hasTopPanel && !hasStorePanel && !UniConfig.HasRolePanel) {
                LogUtils.i(TAG, " there is no top panel....");
                SetTouch(true);
            }
            else {
                SetTouch(false);
            }

            // Resubmits the bot's last cached animation state as an idle task, with the same
            // condition entry and LONG_IDLE speech type that OnLoginSuccess uses.
            string lastState = AvatarInfoCacheUtils.GetInstance().GetCurrentAnimationState(UInfoUtils.GetBotId(), UInfoUtils.GetUid());
            LogUtils.i(TAG, "last anim name--->" + lastState);
            IdleActionTask idleActionTask = new IdleActionTask(lastState, true);
            SACondition saCondition = new SACondition();
            saCondition.condMap.Add(1, 6);
            idleActionTask.saCondtion = saCondition;
            idleActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);
            SpeechActionTaskManager.GetInstance().SubmitTask(idleActionTask);
            EventDispatcher.Instance.Dispatch("avatar_rollback");
        });
    }

    /// <summary>
    /// The store panel counts only when it is active both itself and in the hierarchy. The bag and
    /// effect panels count simply by existing. Example: after a bag panel has been opened and
    /// destroyed, its field compares equal to null, so it no longer counts.
    /// </summary>
    private bool HasStorePanel() {
        bool flag = false;
        bool storePanelIsShow = m_storePanel.gameObject && m_storePanel.gameObject.activeSelf && m_storePanel.gameObject.activeInHierarchy;
        bool bagItemPanelIsShow = m_bagItemPanel != null && m_bagItemPanel.gameObject != null;
        bool sceneEffectPanelIsShow = m_sceneEffectPanel != null && m_sceneEffectPanel.gameObject != null;
        flag = storePanelIsShow || bagItemPanelIsShow || sceneEffectPanelIsShow;
        return flag;
    }

    /// <summary>
    /// Ignores its arguments and rechecks all four red points.
    /// </summary>
    private void OnRedPoint(int item, UniConfig.ITEM_TYPE itemType, bool isShow) {
        CheckAllRedPointToShow();
    }

    /// <summary>
    /// Each of the four images follows its own check, and the app entrance red point is the OR of
    /// all four. Example: only the goods check is true, so only m_wupinRedPoint shows and the
    /// entrance still gets true.
    /// </summary>
    private void CheckAllRedPointToShow() {
        Loom.QueueOnMainThread(() => {
            bool isShowShopRedPoint = UInfoUtils.NeedToShowRedPointInShopBtn();
            if (m_redPoint != null) {
                m_redPoint.gameObject.SetActive(isShowShopRedPoint);
            }
            bool isShowAbilityRedPoint = UInfoUtils.NeedToShowAbilityRedPointForCharacterBtn();
            if (m_abilityRedPoint != null) {
                m_abilityRedPoint.gameObject.SetActive(isShowAbilityRedPoint);
            }
            bool isShowWupinRedPoint = UInfoUtils.NeedToShowRedPointInWupinBtn();
            if (m_wupinRedPoint != null) {
                m_wupinRedPoint.gameObject.SetActive(isShowWupinRedPoint);
            }
            bool isShowTexiaoRedPoint = UInfoUtils.NeedToShowRedPointInTexiaoBtn();
            if (m_texiaoRedPoint != null) {
                m_texiaoRedPoint.gameObject.SetActive(isShowTexiaoRedPoint);
            }
            if (LogUtils.EnableLog) {
                LogUtils.i(TAG, "CheckAllRedPointToShow ---> " +
                "isShowShopRedPoint = " + isShowShopRedPoint +
                ", isShowAbilityRedPoint = " + isShowAbilityRedPoint +
                ", isShowWupinRedPoint = " + isShowWupinRedPoint +
                ", isShowTexiaoRedPoint = " + isShowTexiaoRedPoint);
            }
            PelneTroBridge.GetInstance().setEntranceRedPointToAPP(isShowShopRedPoint || isShowAbilityRedPoint || isShowWupinRedPoint || isShowTexiaoRedPoint);
        });
    }

    /// <summary>
    /// Only the shop and ability checks feed the entrance flag here, and only the shop image is
    /// updated.
    /// </summary>
    private void CheckToShowRedPoint() {
        Loom.QueueOnMainThread(() => {
            bool isShowShopRedPoint = UInfoUtils.NeedToShowRedPointInShopBtn();
            bool isShowAbilityRedPoint = UInfoUtils.NeedToShowAbilityRedPointForCharacterBtn();
            PelneTroBridge.GetInstance().setEntranceRedPointToAPP(isShowShopRedPoint || isShowAbilityRedPoint);
            if (m_redPoint != null) {
                m_redPoint.gameObject.SetActive(isShowShopRedPoint);
            }
        });
    }

    private void OnUpdateAbilityRedPoint(int abilityId, int botId, string uId) {
        CheckAbilityRedPoint();
    }


    /// <summary>
    /// The entrance flag set here reflects only the ability and shop checks, and only the ability
    /// image is toggled.
    /// </summary>
    private void CheckAbilityRedPoint() {
        Loom.QueueOnMainThread(() => {
            bool flag = UInfoUtils.NeedToShowAbilityRedPointForCharacterBtn();
            bool isShowShopRedPoint = UInfoUtils.NeedToShowRedPointInShopBtn();
            if (LogUtils.EnableLog) {
                LogUtils.i(TAG, "CheckAbilityRedPoint ---> flag = " + flag + ", isShowRedPoint = " + isShowShopRedPoint);
            }
            PelneTroBridge.GetInstance().setEntranceRedPointToAPP(flag || isShowShopRedPoint);
            if (m_abilityRedPoint != null) {
                m_abilityRedPoint.gameObject.SetActive(flag);
            }
        });
    }

    /// <summary>
    /// Waits 1 s, hides the UI and the robot, captures the screen into the loading avatar image,
    /// hides that image, then shows the UI and robot again.
    /// </summary>
    private IEnumerator CaptureLoadingImg() {
        LogUtils.i(TAG, "CaptureLoadingImg----");
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(1f);
        ShowUIAndModel(false);
        RenderTexture capTex = GraphicUtilities.CaptureScreenTexture();
        m_loadingAvatarEffect.GetComponent<RawImage>().texture = GraphicUtilities.ConvertToTexture2D(capTex);
        m_loadingAvatarEffect.gameObject.SetActive(false);
        ShowUIAndModel(true);
    }

    /// <summary>
    /// isShow false hides the UI buttons and deactivates the object tagged Robot. true shows the
    /// buttons and activates the canvas through OnHideUI(false).
    /// </summary>
    private void ShowUIAndModel(bool isShow) {
        OnHideUI(!isShow);
        GameObject robot = GameObject.FindGameObjectWithTag("Robot");
        if (robot != null) {
            robot.SetActive(isShow);
        }
    }

    /// <summary>
    /// Hides the background canvas if it is active, then ORs the Model layer bit into the camera's
    /// culling mask. Example: if Model is layer 9, 1 &lt;&lt; 9 = 512 is added. If no layer has
    /// that name, NameToLayer returns -1 and C# masks the shift count to 31, so bit 31 is set.
    /// </summary>
    private void OnAvatarLoadAnimFinish() {
        Loom.QueueOnMainThread(
            () => {
                LogUtils.i(TAG, "hide avatar loading page");
                if (m_bgCanvas && m_bgCanvas.activeSelf) {
                    LogUtils.i(TAG, "hide avatar loading page1111" + m_bgCanvas.activeSelf);
                    m_bgCanvas.SetActive(false);
                }
                GameObject robot = GameObject.FindGameObjectWithTag("Robot");
                int modelLayer = LayerMask.NameToLayer("Model");
                if (robot != null) {
                    LogUtils.i(TAG, "-lvbu.layer-->" + robot.layer + "---modelLayer----" + modelLayer);
                }
                UnityEngine.Camera.main.cullingMask |= 1 << modelLayer;
            }
        );
    }

    /// <summary>
    /// Restores the last cached animation as a LONG_IDLE idle task, then sends avatar_rollback.
    /// </summary>
    private void OnLoginSuccess() {
        Loom.QueueOnMainThread(() => {
            LogUtils.i(TAG, "--------OnLoginSuccess---------");
            string lastState = AvatarInfoCacheUtils.GetInstance().GetCurrentAnimationState(UInfoUtils.GetBotId(), UInfoUtils.GetUid());
            LogUtils.i(TAG, "last anim name--->" + lastState);
            IdleActionTask idleActionTask = new IdleActionTask(lastState, true);
            SACondition saCondition = new SACondition();
            saCondition.condMap.Add(1, 6);
            idleActionTask.saCondtion = saCondition;
            idleActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);
            SpeechActionTaskManager.GetInstance().SubmitTask(idleActionTask);
            EventDispatcher.Instance.Dispatch("avatar_rollback");
        });
    }

    /// <summary>
    /// The overlay is created once under UICanvas. Each call moves it to last sibling so it draws
    /// above the other children, then sets its active state to flag.
    /// </summary>
    private void OnShowLoading(bool flag) {
        Loom.QueueOnMainThread(
            () => {
                if (m_loadingGo == null) {
                    GameObject uiCanvasGo = GameObject.FindGameObjectWithTag("UICanvas");
                    m_loadingGo = (GameObject)ResourceUtils.loadResouceLocal("LoadingEffect", string.Empty, "GameObject");
                    m_loadingGo.transform.SetParent(uiCanvasGo.transform);
                    m_loadingGo.transform.localPosition = Vector3.zero;
                    m_loadingGo.transform.localRotation = Quaternion.identity;
                    m_loadingGo.transform.localScale = Vector3.one;
                    RectTransform rectTransform = m_loadingGo.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = Vector2.zero;
                }

                RectTransform randomTrans = m_loadingGo.GetComponent<RectTransform>();
                randomTrans.SetAsLastSibling();

                m_loadingGo.SetActive(flag);
            }
        );
    }

    private void OnRecordAnimShow(bool isRecordAnimShow) {
        LogUtils.i(TAG, "OnRecordAnimShow isRecordAnimShow = " + isRecordAnimShow);
        m_isRecordAnimShow = isRecordAnimShow;
    }

    /// <summary>
    /// Sends a login request for the configured bot with the given uid, from the main-thread queue.
    /// </summary>
    private void OnLogin(string uId) {
        Loom.QueueOnMainThread(
            () => {
                LogUtils.i(TAG, "uId---->" + uId);
                LoadingUIManager.GetInstance().SendLoginRequest(UniConfig.BOTID, uId);
            }
        );
    }

    /// <summary>
    /// Screen on (true) runs the resume path of OnApplicationPause, and screen off runs the pause
    /// path.
    /// </summary>
    private void OnScreenStateChange(bool flag) {
        LogUtils.i(TAG, "---OnScreenStateChange---->" + flag);
        Loom.QueueOnMainThread(() => {
            OnApplicationPause(!flag);
        });
    }

    private void OnShowShopGuidePanel(bool flag) {
        LogUtils.i(TAG, "OnShowShopGuidePanel flag = " + flag);
        m_guideShopPanel.gameObject.SetActive(flag);
    }

    /// <summary>
    /// Opening the guide disables touch immediately. Closing it shows the first-time history score
    /// panel, and touch comes back only when that panel's callback runs, which also zeroes
    /// HistoryScore and destroys the view.
    /// </summary>
    private void OnShowGuidePanel(bool flag) {
        m_isGuideShow = flag;

        if (m_guidePanel) {
            m_guidePanel.SetActive(flag);
        }

        if (flag == false) {
            string scoreColor = UniConfig.GetColorStrStart("#C59F00");//颜色
            string scoreColorEnd = UniConfig.GetColorStrEnd();
            string sizeStrStart = UniConfig.GetFontSizeStrStart(20);
            string sizeStrEnd = UniConfig.GetFontSizeStrEnd();

            string historyTxt = "" + UniConfig.HistoryScore;
            BeconReport("Freshman_money");
            UIManager.GetInstance().ShowHistoryFirstTimeScorePanel(historyTxt, view => {
                SetTouch(!flag);
                UniConfig.HistoryScore = 0;
                Destroy(view);
            });
        }
        else {
            SetTouch(!flag);
        }
    }

    private void OnResetShopTab(UniConfig.ITEM_TYPE tab) {
        m_openTab = tab;
    }

    /// <summary>
    /// Returns without changing touch while the store panel is open. Otherwise flag true disables
    /// touch and false enables it.
    /// </summary>
    private void OnHideTouch(bool flag) {
        LogUtils.i(TAG, "OnHideTouch-->" + flag);
        if (m_storePanel.gameObject.activeSelf && m_storePanel.gameObject.activeInHierarchy) {
            LogUtils.i(TAG, "OnHideTouch--> store panel is active. do not change touchable state. just return.");
            return;
        }
        if (m_storePanel.gameObject.activeSelf && m_storePanel.gameObject.activeInHierarchy) {
            return;
        }
        SetTouch(!flag);
    }

    /// <summary>
    /// Brings the store panel to the front and opens it on the DANCE tab. Unlike OnClickShopBtn, it
    /// skips the init, guide and recording gates and does not send on_shop_show.
    /// </summary>
    private void OnShowDanceTab() {
        m_storePanel.GetComponent<RectTransform>().SetAsLastSibling();
        StorePanel storePanel = m_storePanel.GetComponent<StorePanel>();
        m_storePanel.gameObject.SetActive(true);
        m_openTab = UniConfig.ITEM_TYPE.DANCE;
        EventDispatcher.Instance.Dispatch("on_set_toggle", m_openTab);
        SetTouch(false);
    }

    /// <summary>
    /// Shows the shop and switch buttons together with the other UI buttons.
    /// </summary>
    private void OnShowShopBtn() {
        if (m_shopBtn) {
            m_shopBtn.SetActive(true);
        }
        if (m_switchBtn) {
            m_switchBtn.SetActive(true);
        }
        OnHideUI(false);
    }

    /// <summary>
    /// Hides the shop and switch buttons together with the other UI buttons.
    /// </summary>
    private void OnHideShopBtn() {
        if (m_shopBtn) {
            m_shopBtn.SetActive(false);
        }
        if (m_switchBtn) {
            m_switchBtn.SetActive(false);
        }
        OnHideUI(true);
    }

    /// <summary>
    /// The canvas is only ever activated here, when flag is false. Hiding affects only the tagged
    /// buttons, and VoiceBtn is always skipped. Example: OnHideUI(true) hides every UI_Button
    /// except VoiceBtn and leaves the canvas active.
    /// </summary>
    private void OnHideUI(bool flag) {
        LogUtils.i(TAG, "-------OnHideUI--------" + flag);
        if (!flag && m_uiCanvas != null) {
            m_uiCanvas.gameObject.SetActive(!flag);
        }
        if (m_uiGoArr != null) {
            foreach (GameObject item in m_uiGoArr) {
                if (item.name == "VoiceBtn") {
                    continue;
                }
                item.SetActive(!flag);
            }
        }
    }

    /// <summary>
    /// Public entry for closing the store that resets the tab to GIFT.
    /// </summary>
    public void OnHideShop() {
        OnHideShopFromOther(UniConfig.ITEM_TYPE.GIFT);
    }

    /// <summary>
    /// Closes the store, sends on_shop_show false and re-enables avatar touch.
    /// </summary>
    void OnHideShopFromOther(UniConfig.ITEM_TYPE openTab) {
        m_openTab = openTab;
        m_storePanel.gameObject.SetActive(false);
        EventDispatcher.Instance.Dispatch<bool>("on_shop_show", false);
        SetTouch(true);
    }

    /// <summary>
    /// Switches the idle, touch and Cubism raycast components on the Robot-tagged object and passes
    /// the flag to its ModelAnimator. Each component is optional, and with no Robot found nothing
    /// changes.
    /// </summary>
    private void SetTouch(bool flag) {
        LogUtils.i(TAG, "set touch-->" + flag);
        GameObject gameObject = GameObject.FindGameObjectWithTag("Robot");
        if (gameObject != null) {
            IdleProcessor idleProcessor = gameObject.GetComponent<IdleProcessor>();
            if (idleProcessor != null) {
                idleProcessor.enabled = flag;
            }
            TouchProcessor touchProcessor = gameObject.GetComponent<TouchProcessor>();
            if (touchProcessor != null) {
                touchProcessor.enabled = flag;
            }
            CubismRaycaster cubismRaycaster = gameObject.GetComponent<CubismRaycaster>();
            if (cubismRaycaster != null) {
                cubismRaycaster.enabled = flag;
            }
            ModelAnimator modelAnimator = gameObject.GetComponent<ModelAnimator>();
            if (modelAnimator != null) {
                modelAnimator.SetTouchFor2D(flag);
            }
        }
    }

    /// <summary>
    /// Reopens the init gate, refreshes the score and intimacy text and red points, and asks the
    /// item cache for every item of the current bot.
    /// </summary>
    private void OnUpdateAccountInfo() {
        Loom.QueueOnMainThread(() => {
            LogUtils.i(TAG, "===OnUpdateAccountInfo==");
            m_initFinish = true;
            m_scoreText.text = UInfoUtils.GetScore() + string.Empty;
            if (m_intimacyTxt) {
                m_intimacyTxt.text = UInfoUtils.GetIntimacy() + string.Empty;
            }
            CheckAllRedPointToShow();
            UInfo uinfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            ItemInfoCacheUtils.GetInstance().GetAllItemByBotId(uinfo.GetBotId());
        }
        );
    }

    /// <summary>
    /// Starts lip display on the robot's UniLipSync if a Robot-tagged object is found.
    /// </summary>
    private void OnStartPlayLip() {
        LogUtils.i(TAG, "--OnStartPlayLip--");
        Loom.QueueOnMainThread(
            () => {
                GameObject robot = GameObject.FindWithTag("Robot");
                if (robot) {
                    UniLipSync uniLipSync = robot.GetComponent<UniLipSync>();
                    uniLipSync.StartShowLip();
                }
            }
        );
    }

    /// <summary>
    /// Each entry's feat bytes are turned into text with Encoding.Default and, only when frms &gt;
    /// 0, decoded as Base64. The bytes are then read as consecutive 4-byte floats; the loop header
    /// adds 3 and then 1. Example: 12 bytes gives reads at j = 0, 4 and 8, so three floats. A
    /// length that is not a multiple of 4 makes the last ToSingle throw ArgumentException.
    /// </summary>
    private void OnLipData(List<TegTTSTh> lipData) {
        LogUtils.i(TAG, "------OnLipData--------" + lipData.Count);
        Loom.QueueOnMainThread(
            () => {
                GameObject robot = GameObject.FindWithTag("Robot");
                if (!robot) {
                    return;
                }
                UniLipSync uniLipSync = robot.GetComponent<UniLipSync>();
                for (int i = 0; i < lipData.Count; i++) {
                    TegTTSTh lipItem = lipData[i];
                    string base64Str = Encoding.Default.GetString(lipItem.feat.ToArray());
                    LogUtils.i(TAG, "base64Str-->" + base64Str);
                    if (lipItem.frms > 0) {
                        byte[] bytes = Convert.FromBase64String(base64Str);
                        LogUtils.i(TAG, "bytes.Length--->" + bytes.Length);
                        for (int j = 0; j < bytes.Length; j += 3, j++) {
                            float f = BitConverter.ToSingle(bytes, j);
                            uniLipSync.AddLipData(f);
                        }
                    }
                }
            }
        );
    }

    /// <summary>
    /// Reloads UAMain from the main-thread queue.
    /// </summary>
    private void OnSwitchSuccess(AvataUserInfo aui) {
        Loom.QueueOnMainThread(
            () => {
                SceneManager.LoadScene("UAMain");
            }
        );
    }

    /// <summary>
    /// Shows a toast when the network is unreachable. During the guide it dispatches
    /// on_guide_second instead. Otherwise it reports and opens the role switch panel.
    /// </summary>
    public void SwitchToNvpu() {
        if (!UniNetWork.NetworkUtils.IsNetworkReachable()) {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_second");
            LogUtils.i(TAG, "is guiding....");
            return;
        }
        BeconReport("avatar_switch");
        OnRolesInfoUpdate();
    }

    /// <summary>
    /// Loads the scene's asset bundle for the given bot and version, then loads the scene
    /// additively through LoadSceneFromAB2. Progress callbacks only log.
    /// </summary>
    private void SwitchScene(string abName, int botId, int avcVersion) {
        string abPath = ResourceUtils.GetResPathStr(botId, avcVersion);
        AssetManager.Instance.LoadSceneAsset(abName, abPath, botId,
            (sName, tmpBotId) => {
                StartCoroutine(LoadSceneFromAB2(sName));
            },
            OnSceneABLoadProgress);
    }

    private void OnSceneABLoadProgress(float progress, int oldBotId) {
        LogUtils.i(TAG, "OnSceneABLoadProgress-->" + progress + "----" + oldBotId);
    }

    /// <summary>
    /// With allowSceneActivation false, Unity stops progress at 0.9. displayProgress climbs one
    /// unit per frame towards the reported percentage. Example: progress 0.45 gives a target of 45.
    /// Once 0.9 is reached the target becomes 100, and activation is allowed only after the counter
    /// gets there.
    /// </summary>
    IEnumerator LoadSceneFromAB2(string sceneName) {
        AsyncOperation loadSceneAsyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        loadSceneAsyncOperation.allowSceneActivation = false;
        int displayProgress = 0;
        int toProgress = 0;
        while (loadSceneAsyncOperation.progress < 0.9f) {
            toProgress = (int)(loadSceneAsyncOperation.progress * 100);
            while (displayProgress < toProgress) {
                ++displayProgress;
                yield return AssetItemCoroutineUtils.endOfFrame;
            }
            yield return AssetItemCoroutineUtils.endOfFrame;
        }

        toProgress = 100;
        while (displayProgress < toProgress) {
            ++displayProgress;
            yield return AssetItemCoroutineUtils.endOfFrame;
        }
        loadSceneAsyncOperation.allowSceneActivation = true;
        LogUtils.i(TAG, "scene load finish");
    }

    /// <summary>
    /// IMGUI buttons: the first sends on_guide true, the second runs the wallpaper flow directly
    /// without the ownership check.
    /// </summary>
    void OnGUIxx() {
        if (GUI.Button(new Rect(900f, 400f, 200f, 100f), "打开物品")) {
            EventDispatcher.Instance.Dispatch<bool>("on_guide", true);
        }
        if (GUI.Button(new Rect(900f, 1000f, 200f, 100f), "Set WallPaper")) {
            OnClickWallpaper();
        }
    }

    /// <summary>
    /// Gaining focus sends avatar_rollback. Losing focus only logs.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) {
        LogUtils.i(TAG, "hasFocus---->" + hasFocus);
        if (hasFocus) {
            LogUtils.i(TAG, "Application is outof focus ");
            EventDispatcher.Instance.Dispatch("avatar_rollback");
        }
        else {
            LogUtils.i(TAG, "Application is on focus");
        }
    }

    private void StartASRForIOS() {
        
    }

    /// <summary>
    /// Sends On_app_pause in both directions. Pausing stops audio, ASR, mp3 and TTS and closes the
    /// database. Resuming reopens the database, then either syncs the wallpaper scene/effect with
    /// PlayerPrefs or, in the main process, restores the UI and requests user info.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        UniConfig.LAST_PAGE = "300101";
        bool inWallPaper = PelneTroBridge.GetInstance().isWallPaperProcess();
        LogUtils.i(TAG, "initscene-->pauseStatus---->" + pauseStatus);
        EventDispatcher.Instance.Dispatch<bool>("On_app_pause", pauseStatus);
        GameObject instanceGo = GameObject.FindGameObjectWithTag("ModelInstance");

        if (pauseStatus) {
            LogUtils.i(TAG, "Application is paused--> " + PelneTroBridge.GetInstance().isWallPaperProcess());
            PelneTroBridge.GetInstance().PauseM4AAudio();
            GameObject asrManager = GameObject.Find("AsrManager");
            // Unlike OnUpdateBotId, the ASR manager result is used here without a null check.
            ASRManager asrManagerInstance = asrManager.GetComponent<ASRVoiceBehaviour>().GetASRManager();
            asrManagerInstance.StopAll(true);
            EventDispatcher.Instance.Dispatch("on_stop_mp3");
            EventDispatcher.Instance.Dispatch("on_stop_tts");
            UASceneManager.self.CloseDb();
            return;
        }
        UASceneManager.self.OpenDb();
        if (inWallPaper) {
            LogUtils.i(TAG, "it is in wallpaper process.....");
            OnHideAllUI(true);
            WallpaperInfo wallpaperInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
            if (wallpaperInfo == null) {
                LogUtils.e(TAG, "wall paper info is null....");
                return;
            }
            int botIdForWallPaper = wallpaperInfo.botId;
            string sceneIdForWallPaper = wallpaperInfo.sceneId;
            string effectIdForWallPaper = wallpaperInfo.effectId;
            // PlayerPrefs hold the ids last applied by this code. GetInt returns 0 and GetString
            // returns "" for missing keys. Example: on the first resume sceneIdFromPP is "", so a
            // cached scene "x" differs and is loaded.
            int botIdFromPP = PlayerPrefs.GetInt("botId");
            string sceneIdFromPP = PlayerPrefs.GetString("sceneId");
            string effectIdFromPP = PlayerPrefs.GetString("effectId");
            LogUtils.i(TAG, "==--------new--botId----====>" + botIdForWallPaper + "---old--->" + botIdFromPP);
            LogUtils.i(TAG, "==--------new--sceneId---====>" + sceneIdForWallPaper + "---old--->" + sceneIdFromPP);
            LogUtils.i(TAG, "==--------new--effectId---====>" + effectIdForWallPaper + "---old--->" + effectIdFromPP);
            // A different bot needs a full UAMain reload. This branch does not write any ids to
            // PlayerPrefs.
            if (botIdForWallPaper != botIdFromPP) {
                LogUtils.i(TAG, "---start load main scene---");
                SceneManager.LoadScene("UAMain");
            }
            else {
                // For these two bots the model is switched to 2D mode on resume, matching the
                // orthographic camera set in LoadSceneAndEffect.
                if (botIdForWallPaper == UniConfig.BOTID_UKYO || botIdForWallPaper == UniConfig.BOTID_NAKORURU) {
                    GameObject robot = GameObject.FindGameObjectWithTag("Robot");
                    if (robot != null) {
                        ModelAnimator modelAnimator = robot.GetComponent<ModelAnimator>();
                        modelAnimator.Set2D(true);
                    }
                }
                // The new ids are stored before the loads start, so the next resume compares
                // against them.
                PlayerPrefs.SetString("sceneId", sceneIdForWallPaper);
                PlayerPrefs.SetString("effectId", effectIdForWallPaper);
                if (sceneIdForWallPaper != sceneIdFromPP) {
                    if (m_unloadGameObject.Count > 0) {
                        GameObject.DestroyImmediate(m_unloadGameObject[0]);
                        m_unloadGameObject.Clear();
                    }
                    AssetManager.Instance.LoadAsset(sceneIdForWallPaper, sceneIdForWallPaper,
                    ResourceUtils.GetResPathStr(botIdForWallPaper, wallpaperInfo.avcVersion), typeof(GameObject),
                    (obj) => {
                        LogUtils.i(TAG, " scene--> " + sceneIdForWallPaper + " res load finish!!!");
                        GameObject sceneGo = (GameObject)GameObject.Instantiate(obj[0]);
                        m_unloadGameObject.Add(sceneGo);
                        Canvas newSceneCanvas = sceneGo.GetComponent<Canvas>();
                        if (newSceneCanvas != null) {
                            newSceneCanvas.worldCamera = UnityEngine.Camera.main;
                        }
                    });
                }
                // An empty effect id clears the current effect instance. Example: the effect goes
                // from "e1" to "": this block clears it, the block below finds the list empty and
                // skips loading because the id is empty.
                if (string.IsNullOrEmpty(effectIdForWallPaper)) {
                    if (m_unloadEffectGameObject.Count > 0) {
                        GameObject.DestroyImmediate(m_unloadEffectGameObject[0]);
                        m_unloadEffectGameObject.Clear();
                    }
                }
                if (effectIdForWallPaper != effectIdFromPP) {
                    if (m_unloadEffectGameObject.Count > 0) {
                        GameObject.DestroyImmediate(m_unloadEffectGameObject[0]);
                        m_unloadEffectGameObject.Clear();
                    }
                    if (!string.IsNullOrEmpty(effectIdForWallPaper)) {
                        AssetManager.Instance.LoadAsset(effectIdForWallPaper, effectIdForWallPaper,
                        ResourceUtils.GetResPathStr(botIdForWallPaper, wallpaperInfo.avcVersion), typeof(GameObject),
                        (obj) => {
                            LogUtils.i(TAG, " effect--> " + effectIdForWallPaper + " res load finish!!!");
                            GameObject effectGo = (GameObject)GameObject.Instantiate(obj[0]);
                            m_unloadEffectGameObject.Add(effectGo);
                        });
                    }
                }
            }
        }
        else {
            LogUtils.i(TAG, "22222=======");
            bool hasTopPanel = UIManager.GetInstance().HasTopPanel();
            bool hasStorePanel = HasStorePanel();
            // The UI is shown again only when no top, store or role panel covers it.
            if (!hasTopPanel && !hasStorePanel && !UniConfig.HasRolePanel) {
                OnHideAllUI(false);
                OnHideUI(false);
            }
            LoadingUIManager.GetInstance().SendGetUserInfoRequest(0, UInfoUtils.GetUid());
        }
    }

    /// <summary>
    /// Logs whether the ModelInstance and Robot objects were found, whether they are active, and
    /// their positions.
    /// </summary>
    void PrintLog() {
        GameObject modelInstance = GameObject.FindGameObjectWithTag("ModelInstance");
        if (modelInstance) {
            if (modelInstance.activeSelf) {
                LogUtils.i(TAG, "modelInstance存在的并可见,pos=" + modelInstance.transform.position);
            }
            else {
                LogUtils.e(TAG, "modelInstance存在但不可见");
            }
        }
        else {
            LogUtils.e(TAG, "modelInstance不存在");
        }
        GameObject robot = GameObject.FindGameObjectWithTag("Robot");
        if (robot) {
            if (robot.activeSelf) {
                LogUtils.i(TAG, "robot存在并可见, pos=" + robot.transform.position);
            }
            else {
                LogUtils.e(TAG, "robot存在但不可见");
            }
        }
        else {
            LogUtils.e(TAG, "robot不存在");
        }
    }

    /// <summary>
    /// Same gates as the shop button, except recording. Touch is off while the panel is open. Its
    /// first callback jumps to the task page and re-enables touch, and the second only re-enables
    /// touch.
    /// </summary>
    public void OnClickAddScoreBtn() {
        if (!m_initFinish) {
            LogUtils.i(TAG, "it is requesting.......");
            return;
        }
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_next");
            LogUtils.i(TAG, "is guiding....");
            return;
        }
        SetTouch(false);
        BeconReport("more_money");
        UIManager.GetInstance().ShowAddScoreMorePanel(view => {
            PelneTroBridge.GetInstance().jumpToActivity(UniConfig.JUMP_TASK);
            SetTouch(true);
        }, view => {
            SetTouch(true);
        });
    }

    /// <summary>
    /// Same gates. Touch is off until the intimacy panel's callback runs.
    /// </summary>
    public void OnClickIntimacyArea() {
        if (!m_initFinish) {
            LogUtils.i(TAG, "it is requesting.......");
            return;
        }
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_next");
            LogUtils.i(TAG, "is guiding....");
            return;
        }
        SetTouch(false);
        BeconReport("more_intimacy");
        UIManager.GetInstance().ShowIntimacyPanel(view => {
            SetTouch(true);
        });
    }

    public void OnClickScoreArea() {
        if (!m_initFinish) {
            LogUtils.i(TAG, "it is requesting.......");
            return;
        }
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_next");
            LogUtils.i(TAG, "is guiding....");
            return;
        }
    }

    /// <summary>
    /// Delegates exit to the scene manager.
    /// </summary>
    public void OnClickExitBtn() {
        UASceneManager.self.OnClickExitBtn();
    }

    public void OnClickSwitchBtn() {
    }

    /// <summary>
    /// Three gates run in order: init not finished, guide showing (which advances the guide with
    /// on_guide_second), and recording in progress. Past them it reports, sends on_shop_show true,
    /// raises and shows the store on m_openTab, and disables touch.
    /// </summary>
    public void OnClickShopBtn() {
        if (!m_initFinish) {
            LogUtils.i(TAG, "it is requesting.......");
            return;
        }
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_second");
            LogUtils.i(TAG, "is guiding....");
            return;
        }
        if (m_isRecordAnimShow) {
            LogUtils.i(TAG, "is recording.... return");
            return;
        }
        BeconReport("enter_market");
        EventDispatcher.Instance.Dispatch<bool>("on_shop_show", true);
        m_storePanel.GetComponent<RectTransform>().SetAsLastSibling();
        m_storePanel.gameObject.SetActive(true);
        LogUtils.i(TAG, "m_openTab--->" + m_openTab);
        EventDispatcher.Instance.Dispatch("on_set_toggle", m_openTab);
        SetTouch(false);
    }

    /// <summary>
    /// Setting GO_TO_CHARACTER_PANEL makes ShowAvatarEffect play its transition later. LoadScene
    /// takes effect on the next frame, so the TTS stop and task clearing below still run in this
    /// frame.
    /// </summary>
    public void OnClickBackToCharacterPanel() {
        if (!UniNetWork.NetworkUtils.IsNetworkReachable()) {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        BridgeUtils.SetOutterMainfFrameVisble(false);
        UniConfig.GO_TO_CHARACTER_PANEL = true;
        SceneManager.LoadScene("UAMain");
        LogUtils.i(TAG, " stop the tts player.");
        BridgeUtils.ReportClick("03", 200);
        TtsPlayer.GetInstance().Stop();
        SpeechActionTaskManager.GetInstance().ClearAllTasks();
    }

    /// <summary>
    /// Creates a new BagSceneEffectPanel on each click and keeps the latest in m_sceneEffectPanel
    /// for HasStorePanel. Touch stays off while it is open.
    /// </summary>
    public void OnClickTeXiaoBtn() {
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_third");
            LogUtils.i(TAG, "is guiding....");
            return;
        }
        BeconReport("press_to_scene");
        LogUtils.i(TAG, "OnClickTeXiaoBtn invoke...");
        GameObject bagSceneEffectPanel = (GameObject)ResourceUtils.loadResouceLocal("BagSceneEffectPanel", string.Empty, "GameObject");
        bagSceneEffectPanel.transform.SetParent(m_uiCanvas.transform);
        bagSceneEffectPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        bagSceneEffectPanel.transform.localRotation = Quaternion.identity;
        bagSceneEffectPanel.transform.localScale = Vector3.one;
        bagSceneEffectPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        m_sceneEffectPanel = bagSceneEffectPanel;
        SetTouch(false);
    }

    /// <summary>
    /// Jumps to the order list page when the bridge instance exists.
    /// </summary>
    public void OnClickMsgBtn() {
        PelneTroBridge biz = PelneTroBridge.GetInstance();
        if (biz != null) {
            biz.jumpToActivity(UniConfig.JUMP_ORDERLIST);
        }
        LogUtils.i(TAG, "OnClickMsgBtn invoke...");
    }

    /// <summary>
    /// Like OnClickTeXiaoBtn, but with the bag item panel, which is stored in m_bagItemPanel.
    /// </summary>
    public void OnClickWuPinBtn() {
        if (m_isGuideShow) {
            EventDispatcher.Instance.Dispatch("on_guide_third");
            LogUtils.i(TAG, "is guiding....");
            return;
        }

        BeconReport("press_to_goods");
        LogUtils.i(TAG, "OnClickWuPinBtn invoke...");
        GameObject bagItemPanel = (GameObject)ResourceUtils.loadResouceLocal("BagItemPanel", string.Empty, "GameObject");
        bagItemPanel.transform.SetParent(m_uiCanvas.transform);
        bagItemPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
        bagItemPanel.transform.localRotation = Quaternion.identity;
        bagItemPanel.transform.localScale = Vector3.one;
        bagItemPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        m_bagItemPanel = bagItemPanel;
        SetTouch(false);
    }

    /// <summary>
    /// Owning item 50102 goes straight to the wallpaper flow. Otherwise a purchase preview opens
    /// with touch disabled: confirming sends a buy request for one unit at the item's score price,
    /// and both buttons re-enable touch and destroy the view.
    /// </summary>
    public void OnClickDesktopBtn() {
        LogUtils.i(TAG, "OnClickDesktopBtn invoke...");
        if (!UniNetWork.NetworkUtils.IsNetworkReachable()) {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            return;
        }
        UInfo u = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        bool hasItem = u.HasItem(50102);
        if (hasItem) {
            OnClickWallpaper();
        }
        else {
            SetTouch(false);
            ItemInfo item = ItemInfoCacheUtils.GetInstance().GetItemInfoById(u.GetBotId(), 50102);
            UIManager.GetInstance().ShowPreviewPanel("http://img.example/avatar/skill_detaill_10413.png", "设置手机壁纸",
                string.Empty, string.Empty, item.score + string.Empty, true, "学习该能力后，可将虚拟形象设置为手机壁纸",
                (GameObject view) => {
                    SetTouch(true);
                    StoreUIManager.GetInstance().SendBuyRequest(item.itemId, 1, item.score, item.name);
                    Destroy(view);

                }, (GameObject view) => {
                    SetTouch(true);
                    Destroy(view);
                });
        }
    }

    /// <summary>
    /// Listeners are removed first so no dispatched event reaches this destroyed object. Then
    /// speech tasks, alerts, the TTS cache, scene manager state, loaded assets and bundles are
    /// released, and UnloadUnusedAssets frees whatever nothing references anymore.
    /// </summary>
    private void OnDestroy() {
        LogUtils.i("syvenex debug Unity InitScene ====UnloadUnusedAssets====");
        RemoveEvent();
        SpeechActionTaskManager.GetInstance().ClearAllTasks();
        UIManager.GetInstance().ClearAlert();
        TTSSpeechCacheManager.GetInstance().ClearAll();
        UASceneManager.self.Destory();
        AssetManager.Instance.RemoveAllAssets();
        AssetManager.Instance.RemoveSceneAssets();
        ResourceUtils.UnloadAllAB();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Reports the event under PAGE_CHARACTER with the source page taken from UniConfig. The
    /// remaining arguments are passed as an empty string and null.
    /// </summary>
    private void BeconReport(string eventId) {
        string sourcePage = UniConfig.GetBeconSourcePage();
        PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER, sourcePage, "", eventId, null);
    }
}
