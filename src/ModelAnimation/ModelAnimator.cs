/*
 * Drives a character model's animation and touch reactions on top of Unity's Animator. Named clips
 * are loaded on demand from asset bundles into a name-keyed cache, written into the numbered
 * override slots list01 to list15 of an AnimatorOverrideController, and played through the
 * actionType and autoGoToIdle parameters. Events injected into each cached clip call back at its
 * start, near its end and, for dance clips, at its midpoint; those callbacks start and stop paired
 * audio, show or hide props and send start and end notifications. In 2D mode, mouse input is
 * raycast against Live2D drawables and turned into touch tasks for the speech-action task manager,
 * while dispatcher events drive network-error handling, long-idle scheduling and the score panel.
 * Awake runs before Start, and IsReady only becomes true near the end of Start, so idle checks and
 * normal queueing report not ready until then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Manager;
using Manager.EventManager;
using System;
using MiniJSON;
using Live2D.Cubism.Framework.Raycasting;
using Live2D.Cubism.Framework.MotionFade;
using UniNetWork;

namespace ModelAnimation
{
    public class ModelAnimator : MonoBehaviour, IModelAnimator
    {
        private const string TAG = "dev Unity--->ModelAnimator ";
        /// <summary>
        /// Animator integer parameter holding how many list slots the queued action uses. Both
        /// idle-entry handling and ResetToIdle write 0 to it.
        /// </summary>
        public const string PARAM_ACTION_TYPE = "actionType";
        /// <summary>
        /// Animator bool parameter. Each queueing method writes the negation of isLastLoop, so
        /// false means the last queued slot should keep looping instead of falling back to idle.
        /// </summary>
        public const string PARAM_AUTO_GO_TO_IDLE = "autoGoToIdle";

        /// <summary>
        /// Set near the end of Start. IsIdle, isShortIdle and isAnimSpecified all return false
        /// before that.
        /// </summary>
        protected bool IsReady { get; set; }

        /// <summary>
        /// Identifies this model in raised AnimationUniEvents and in logs. When left empty in the
        /// Inspector, Awake fills it from the GameObject's tag.
        /// </summary>
        public string modelTag = string.Empty;

        /// <summary>
        /// Name or tag of the object carrying the ModelAnimatorManager to register with.
        /// BindToManager tries it both as a GameObject name and as a tag, and does nothing when it
        /// is empty.
        /// </summary>
        public string bindToGameObject = string.Empty;

        /// <summary>
        /// Key of the override slot that holds the idle clip. ChangeIdleAnimation and
        /// SetIdleAnimation replace the clip stored under this key.
        /// </summary>
        protected string idleClipName = STATE_IDLE;

        protected const string STATE_IDLE = "idle";

        private const int ITEM_COUNT = 15;

        /// <summary>
        /// Last value received on the on_can_go_long_idle event. It is read inside a queued
        /// main-thread callback, so a newer event can change it before that callback runs.
        /// </summary>
        private bool m_canGoToLongIdle = true;

        /// <summary>
        /// Lets outside code turn 2D touch handling off through SetTouchFor2D. Update checks it
        /// before raycasting.
        /// </summary>
        private bool m_touchFor2D = true;

        /// <summary>
        /// Names of cached clips that contain idle. The list is rebuilt after every batch added to
        /// mAnimationDic and is the pool GetBasicAnimationClip draws from.
        /// </summary>
        private List<string> mBasicAnimationList = new List<string>();

        //基础动作列表 

        protected Dictionary<string, AnimationClip> mAnimationDic = new Dictionary<string, AnimationClip>();

        /// <summary>
        /// Audio keyed by clip name. An animation plays the audio whose name equals its own, so
        /// pairing depends on the asset names matching.
        /// </summary>
        protected Dictionary<string, AudioClip> mAudioClipDic = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Animator state names list01 to list15, built in Awake. SetAnimationList jumps to the
        /// first of them.
        /// </summary>
        protected string[] STATE_LIST_ITEMS;

        /// <summary>
        /// Override-controller keys, holding the same strings as STATE_LIST_ITEMS. Slot i holds the
        /// clip the animator plays in state i.
        /// </summary>
        protected string[] listClipName;

        /// <summary>
        /// Manager found by BindToManager. It stays null when no matching object or component is
        /// found.
        /// </summary>
        protected ModelAnimatorManager mParentModelAnimator;

        protected Animator animator;

        protected AnimatorOverrideController animatorOverrideController;

        /// <summary>
        /// Clip whose start event fired most recently. It is null until the first OnAnimationStart,
        /// and the idle checks treat null as idle.
        /// </summary>
        protected AnimationClip mCurAnimation;

        /// <summary>
        /// Behaviour on the animator's controller that reports state enter and exit. It is hooked
        /// in initAnimator or OnEnable and unhooked in OnDestroy.
        /// </summary>
        protected AnimatorStateListener mListener;

        protected AnimatorStateInfo mCurAnimationState;

        /// <summary>
        /// Guards OnEnable and OnDisable so the dispatcher listeners are added and removed only
        /// once per enable cycle.
        /// </summary>
        protected bool isEnable = false;

        /// <summary>
        /// Set when a queued list ends in a loop. The next AddAnimationList then appends after the
        /// slots already in use instead of starting at list01.
        /// </summary>
        private bool isNeedContinue = false;

        /// <summary>
        /// Number of slots filled so far by the looping list. The continue path starts writing at
        /// this index.
        /// </summary>
        private int continueCount = 0;

        /// <summary>
        /// Player found or added on the ModelInstance-tagged object in Awake. Start and end events
        /// start and stop clip audio through it.
        /// </summary>
        private RobotAudioPlayer mAudioPlayer;

        IEnumerator m_coroutine;

        IEnumerator m_animCoroutine;

        GameObject m_networkErrorGO;

        /// <summary>
        /// Skinned renderers under the Robot-tagged object, gathered near the end of Start.
        /// ResetBlendShape and the item-mesh methods iterate over it, so they depend on Start
        /// having run.
        /// </summary>
        SkinnedMeshRenderer[] m_smrs;
        /// <summary>
        /// Names of the prop renderers that the item-mesh methods manage. FilterAnimMesh returns
        /// subsets of these names.
        /// </summary>
        private List<string> m_itemMeshNameList = new List<string>() { "BangBangTang_mesh", "DanGao_mesh", "HuaBi_mesh", "HuaJia_mesh", "JianPan_mesh", "KaFei_mesh", "MeiGuiHua_mesh", "NaiCha_mesh", "PingMu_mesh", "San_mesh", "SePan_mesh", "ShaFa_mesh", "ShanZi_mesh", "ShouYinJi_mesh", "Shu_mesh", "YouXiJi_mesh" };

        SkinnedMeshRenderer skinnedMeshRenderer;
        GameObject m_coin;

        private const string coroutineName = "cwait";

        /// <summary>
        /// Lua-side object fetched in Awake. It is restarted with a wait time when long idle is
        /// allowed and stopped when it is not.
        /// </summary>
        private ILongIdleTask m_longIdleTask;

        private int m_touchCount = 0;

        private static Action ss;

        protected void Awake()
        {
            // A value set in the Inspector wins; otherwise the GameObject's tag becomes the model
            // tag.
            if (string.IsNullOrEmpty(modelTag))
            {
                modelTag = this.tag;
                if (string.IsNullOrEmpty(modelTag))
                {
                    modelTag = string.Empty;
                }
            }
            // Both arrays hold the same names. The d2 format pads to two digits, so i = 0 gives
            // list01 and i = 14 gives list15.
            STATE_LIST_ITEMS = new string[ITEM_COUNT];
            listClipName = new string[ITEM_COUNT];
            for (int i = 0; i < STATE_LIST_ITEMS.Length; ++i)
            {
                STATE_LIST_ITEMS[i] = string.Format("list{0:d2}", (i + 1));
                listClipName[i] = STATE_LIST_ITEMS[i];
            }

            // The audio player lives on the ModelInstance-tagged object, not on this one. A player
            // is added there when none exists, so OnAnimationStart has a player to call.
            GameObject modelInstanceGO = GameObject.FindGameObjectWithTag("ModelInstance");
            mAudioPlayer = modelInstanceGO.GetComponent<RobotAudioPlayer>();
            if (mAudioPlayer == null)
            {
                LogUtils.d("dev Unity--->ModelAnimator mAudioPlayer == null");
                mAudioPlayer = modelInstanceGO.AddComponent<RobotAudioPlayer>();
            }
            // The Lua script runs first so that the LongIdleTask object exists when it is fetched
            // on the next line.
            LuaProcessor.GetInstance().Excute("lua_generaltask");
            m_longIdleTask = LuaProcessor.GetInstance().GetObject<ILongIdleTask>("LongIdleTask");
            //FOR 2D
            bool flag = PelneTroBridge.GetInstance().isWallPaperProcess();
            // In the wallpaper process, the bot id comes from the cached wallpaper info. The flag
            // is set through Set2D on the ModelAnimator of the Robot-tagged object rather than
            // directly on this field.
            if (flag)
            {
                WallpaperInfo wpInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
                if (wpInfo == null)
                {
                    LogUtils.e(TAG, "wall paper info is null....");
                    return;
                }
                int botId = wpInfo.botId;
                if (botId == UniConfig.BOTID_UKYO || botId == UniConfig.BOTID_NAKORURU) {
                    GameObject goModel = GameObject.FindGameObjectWithTag("Robot");
                    if (goModel != null)
                    {
                        ModelAnimator anim = goModel.GetComponent<ModelAnimator>();
                        anim.Set2D(true);
                    }
                }
            }
            else
            {
                // Outside the wallpaper process, the current user's bot id decides 2D mode.
                UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                if (uInfo.GetBotId() == UniConfig.BOTID_UKYO || uInfo.GetBotId() == UniConfig.BOTID_NAKORURU)
                {
                    m_is2D = true;
                }
            }
        }

        bool m_is2D = false;
        CubismRaycaster m_raycasterForLive2D;

        CubismRaycastHit[] m_resultForLive2DHit;

        void Start()
        {
            // The Live2D raycaster and a four-slot hit buffer are prepared only in 2D mode.
            // DoRaycast logs and returns when the raycaster is missing.
            if (m_is2D)
            {
                m_raycasterForLive2D = this.GetComponent<CubismRaycaster>();
                m_resultForLive2DHit = new CubismRaycastHit[4];
                LoadFadeMotionList();
            }
            // Order matters here: the override controller must exist before ChangeIdleAnimation
            // below writes the idle slot, and the welcome clips are cached before the first task
            // is submitted.
            BindToManager();
            initAnimator();
            LoadLocalAnimationClip();
            int botId = UInfoUtils.GetBotId();
            bool isActive = AvatarInfoCacheUtils.GetInstance().IsCurBotActived(botId);
            // A positive HistoryScore forces the inactive branch, whatever the cached activation
            // state says.
            if (UniConfig.HistoryScore > 0) {
                LogUtils.d(TAG, "-----FOR TESTING---------");
                isActive = false;
            }
            LogUtils.d(TAG, "isActive---->" + isActive);
            // Puts the configured idle clip into the idle slot without calling Play or touching
            // any parameter.
            ChangeIdleAnimation(UniConfig.IDLE);
            if (isActive)
            {
                // For an active bot, the ASR start event is queued through Loom with a 0.15
                // argument, on_hide_scene_ui is sent with false, and an IdleActionTask with
                // condition map {1: 6} is submitted as a long-idle speech action.
                Loom.QueueOnMainThread(() => {
                    EventDispatcher.Instance.Dispatch("on_start_asr_for_ios"); }, 0.15f);
                EventDispatcher.Instance.Dispatch<bool>("on_hide_scene_ui", false);
                IdleActionTask actionTask = new IdleActionTask(string.Empty, true, false);
                SACondition condition = new SACondition();
                condition.condMap.Add(1, 6);
                actionTask.saCondtion = condition;
                actionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);
                SpeechActionTaskManager.GetInstance().SubmitTask(actionTask);
                // A positive FirstScore also shows the coin panel right away.
                if (UniConfig.FirstScore > 0) {
                    ShowScorePanel();
                }
            }
            else
            {
                // An inactive bot gets an ActiveActionTask with condition map {1: 8, 2: 1}
                // instead.
                ActiveActionTask actionTask = new ActiveActionTask();
                SACondition condition = new SACondition();
                condition.condMap.Add(1, 8);
                condition.condMap.Add(2, 1);
                actionTask.saCondtion = condition;
                actionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.ACTIVE);
                SpeechActionTaskManager.GetInstance().SubmitTask(actionTask);
            }
            // IsReady becomes true only after the first task has been submitted. Until then,
            // IsIdle and the normal queueing path report not ready.
            IsReady = true;
            PelneTroBridge.GetInstance().SetModelAnimator(this);
            LogUtils.d(TAG, string.Format("ModelTag {0} is ready", modelTag));

            // Renderers are collected from the Robot-tagged object, which may differ from this
            // component's own object.
            GameObject goRobot = GameObject.FindGameObjectWithTag("Robot");
            m_smrs = goRobot.GetComponentsInChildren<SkinnedMeshRenderer>();


            // The listeners added here are removed in OnDestroy. The ones added in OnEnable follow
            // enable and disable instead.
            EventDispatcher.Instance.AddListener("On_network_error", OnNetworkError);
            EventDispatcher.Instance.AddListener<bool, string>("on_can_go_long_idle", OnCanGoLongIdle);
            EventDispatcher.Instance.AddListener("on_show_first_score_panel", ShowScorePanel);
            EventDispatcher.Instance.AddListener("on_update_score", OnUpdateScore);
            EventDispatcher.Instance.AddListener<bool>("On_app_pause", OnPause);
        }

        private void OnPause(bool pauseFlag)
        {
        }


        /// <summary>
        /// Does nothing in car mode. Otherwise the checks are queued to the main thread, where a
        /// positive FirstScore shows the coin panel and a positive HistoryScore sends on_guide with
        /// true.
        /// </summary>
        private void OnUpdateScore() {
            if (UniConfig.IsCar)
            {
                return;
            }
           Loom.QueueOnMainThread(()=>{
                if (UniConfig.FirstScore > 0)
                {
                    ShowScorePanel();
                }
                if (UniConfig.HistoryScore > 0)
                {
                    EventDispatcher.Instance.Dispatch<bool>("on_guide", true);
                }
            });
        }

        /// <summary>
        /// Reports the beacon event, then loads the Coin_panel prefab and parents it under the
        /// UICanvas-tagged object with a fixed local scale and anchored position. Each call loads a
        /// new panel and overwrites m_coin.
        /// </summary>
        private void ShowScorePanel()
        {
            if (UniConfig.IsCar)
            {
                return;
            }
            BeconReport("Limitied_daily_money");
            m_coin = ResourceUtils.loadResouceLocal("Coin_panel", string.Empty, "GameObject") as GameObject;
            GameObject goUiCanvas = GameObject.FindGameObjectWithTag("UICanvas");
            m_coin.transform.SetParent(goUiCanvas.transform);
            m_coin.transform.localRotation = Quaternion.identity;
            m_coin.transform.localScale = new Vector3(0.3f, 0.3f, 0.5f);
            m_coin.GetComponent<RectTransform>().anchoredPosition = new Vector2(-131f,134);
        }

        private void BeconReport(string eventId)
        {
            string sourcePage = UniConfig.GetBeconSourcePage();
            PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER, sourcePage, string.Empty, eventId,null);
        }

        /// <summary>
        /// Stores the flag at once but acts on it on the main thread. When long idle is allowed and
        /// the current task type is not 6, m_longIdleTask is stopped and started again with a wait
        /// time; when it is not allowed, the task is stopped.
        /// </summary>
        private void OnCanGoLongIdle(bool flag, string source)
        {
            LogUtils.d(TAG, "set m_canGoToLongIdle to-->" + flag + "--source-->" + source);
            m_canGoToLongIdle = flag;
            Loom.QueueOnMainThread(() => {
                if (m_canGoToLongIdle)
                {
                    int taskType = SpeechActionTaskManager.GetInstance().GetCurTaskType();
                    if (taskType == 6)
                    {
                        LogUtils.d(TAG, "long idle action is running......");
                        return;
                    }
                    LogUtils.d(TAG, "m_canGoToLongIdle--->idle animation");
                    IdleActionTask actionTask = new IdleActionTask(string.Empty, false, true);
                    SACondition condition = new SACondition();
                    condition.condMap.Add(1, 6);
                    actionTask.saCondtion = condition;
                    actionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);

                    // The IdleActionTask is never submitted. Its condition is only used to look up
                    // the SAMsg whose waitTime restarts the long-idle task.
                    SAMsg msg = SpeechActionManager.GetInstance().GetSAMsg(actionTask.saCondtion);
                    LogUtils.d(TAG, "msg.waitTime = " + msg.waitTime);
                    if (m_longIdleTask != null) {
                        m_longIdleTask.Stop();
                        m_longIdleTask.Start(msg.waitTime);
                    }
                }
                if (!m_canGoToLongIdle)
                {
                    LogUtils.d(TAG, "StopAllCoroutines in ModelAnimator");
                    m_longIdleTask.Stop();
                }
            });
        }

        /// <summary>
        /// Unwinds current activity in order. It stops the running speech task, returns the
        /// animator to idle, stops mp3 and m4a audio and re-allows long idle. It then loads the
        /// NetworkError object and plays its audio, and HandleOnAudioComplete destroys the object
        /// once that audio ends.
        /// </summary>
        private void OnNetworkError()
        {
            LogUtils.d(TAG, "=====OnNetworkError=====");
            SpeechActionTask task = SpeechActionTaskManager.GetInstance().GetCurTask();
            if (task != null) {
                task.Stop("OnNetworkError");
            }
            ResetToIdle();
            EventDispatcher.Instance.Dispatch("on_stop_mp3");
            UniConfig.CanGoToLongIdle(true, "OnNetworkError");
            PelneTroBridge.GetInstance().PauseM4AAudio();
            m_networkErrorGO = ResourceUtils.loadResouceLocal("NetworkError", string.Empty, "GameObject") as GameObject;

            NetworkErrorAudio networkErrorAudio = m_networkErrorGO.GetComponent<NetworkErrorAudio>();

            networkErrorAudio.Play(new NetworkErrorAudio.OnAudioComplete(HandleOnAudioComplete));
        }

        private void HandleOnAudioComplete(AudioClip audioClip) {
            GameObject.Destroy(m_networkErrorGO);
        }

        /// <summary>
        /// Sets every blend shape weight on every renderer in m_smrs to 0. OnAudioFinish calls it
        /// so weights do not stay at their last values after a clip's audio ends.
        /// </summary>
        public void ResetBlendShape()
        {
            foreach (SkinnedMeshRenderer smr in m_smrs)
            {
                for (int blendShapeCount = 0; blendShapeCount < smr.sharedMesh.blendShapeCount; blendShapeCount++)
                {
                    smr.SetBlendShapeWeight(blendShapeCount, 0);
                }
            }
        }

        /// <summary>
        /// Turns a mouse-down position into a 2D touch. If the UICamera ray hits any collider, the
        /// touch is dropped, so UI in front of the model blocks it. Otherwise the Live2D raycaster
        /// fills up to four hits along the main camera's ray; with at least one hit, m_touchCount
        /// grows and OnTouch2D runs.
        /// </summary>
        private void DoRaycast()
        {
            if (Camera.main == null)
            {
                LogUtils.e(TAG, "camera is null...");
                return;
            }
            
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
            Ray uiRay = uiCamera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(uiRay, out hit))
            {
                return;
            }

            if (m_raycasterForLive2D == null)
            {
                LogUtils.e(TAG, "m_raycasterForLive2D is null....");
                return;
            }
            // A fresh four-element buffer is allocated for each touch, so entries past hitCount
            // hold default values. OnTouch2D skips entries whose Drawable is null.
            m_resultForLive2DHit = new CubismRaycastHit[4];
            int hitCount = m_raycasterForLive2D.Raycast(ray, m_resultForLive2DHit, Mathf.Infinity);
            if (hitCount == 0)
            {
                return;
            }
            for (int i = 0; i < hitCount; i++) {
                LogUtils.d(TAG, "hit---->" + m_resultForLive2DHit[i].Drawable.name + ", ");
            }
            m_touchCount++;
            OnTouch2D(m_resultForLive2DHit);
        }

        /// <summary>
        /// Without a reachable network, a touch only shows a toast. The media-silent tip is shown
        /// at most once, tracked by the scene manager's SilentTipsShow flag.
        /// </summary>
        private void OnTouch2D(CubismRaycastHit[] crh)
        {
            if (!NetworkUtils.IsNetworkReachable())
            {
                PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
                return;
            }
            if (!UASceneManager.self.GetSilentTipsShow())
            {
                bool isMediaSilentMode = PelneTroBridge.GetInstance().IsMediaSilentMode();
                if (isMediaSilentMode)
                {
                    LogUtils.d(TAG, "isMediaSilentMode-->true");
                    PelneTroBridge.GetInstance().showToastLong(UniConfig.MEDIA_SILENCE_TIPS);
                    UASceneManager.self.SetSilentTipsShow(true);
                }
            }
            // While task type 6, 7 or 12 is current, a touch only interrupts it. Types 6 and 12
            // also play the bot's local touch sound, the running task is stopped, and no touch
            // task is submitted.
            int taskType = SpeechActionTaskManager.GetInstance().GetCurTaskType();
            if (taskType == 6 || taskType == 7 || taskType == 12)
            {
                if (taskType == 6 || taskType == 12)
                {
                    Singleton<LocalAudioPlayer>.Instance.Play("Audio/" + GetBotAudioPath() + UniConfig.TOUCH_MP3, null);
                }
                SpeechActionTask task = SpeechActionTaskManager.GetInstance().GetCurTask();
                if (task != null) {
                    LogUtils.d(TAG, "long idle task is running, going to stop it ");
                    task.Stop(string.Empty);
                }
                return;
            }
            // saType becomes 2 when any hit drawable has the ZENNEMEX_TOUCH_CHEST name and stays 1
            // otherwise. It goes into condition key 2 of the touch task.
            int saType = 1;
            for (int i = 0; i < m_resultForLive2DHit.Length; i++)
            {
                if (m_resultForLive2DHit[i].Drawable != null && string.Equals(m_resultForLive2DHit[i].Drawable.name, UniConfig.ZENNEMEX_TOUCH_CHEST)) {
                    saType = 2;
                    break;
                }
            }
            LogUtils.d(TAG, "start touch task");
            // The submitted TouchActionTask carries the condition map {1: 2, 2: saType, 4: 3, 5:
            // 0, 6: 2}; only key 2 varies with what was hit.
            SACondition condition = new SACondition();
            TouchActionTask actionTask = new TouchActionTask(1, null);
            condition.condMap.Add(1, 2);
            condition.condMap.Add(2, saType);
            condition.condMap.Add(4, 3);
            condition.condMap.Add(5, 0);
            condition.condMap.Add(6, 2);
            actionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TOUCH_FEEDBACK);
            actionTask.saCondtion = condition;
            SpeechActionTaskManager.GetInstance().SubmitTask(actionTask);
        }

        /// <summary>
        /// Builds the per-bot folder prefix for local audio, using the wallpaper's bot id in the
        /// wallpaper process. Two bot ids map to an empty prefix, so their sound is loaded straight
        /// from Audio/. Any other id gives the id plus a slash; for example, bot 12 gives "12/",
        /// and the touch sound path becomes "Audio/12/" followed by TOUCH_MP3.
        /// </summary>
        private string GetBotAudioPath()
        {
            string path;
            UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
            bool isWallPaper = PelneTroBridge.GetInstance().isWallPaperProcess();
            int botId = uInfo.GetBotId();
            if (isWallPaper)
            {
                WallpaperInfo wpInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
                if (wpInfo == null)
                {
                    LogUtils.e(TAG, "wall paper info is null....");
                    return string.Empty;
                }
                botId = wpInfo.botId;
            }
            if (botId == UniConfig.NVPU_DAJI || botId == UniConfig.TAIKONG_DAJI)
            {
                path = string.Empty;
            }
            else
            {
                path = botId + "/";
            }
            return path;
        }

        public void SetTouchFor2D(bool flag)
        {
            m_touchFor2D = flag;
        }

        /// <summary>
        /// Awake uses this to set 2D mode on the Robot-tagged animator in the wallpaper process.
        /// </summary>
        public void Set2D(bool is2D) {
            m_is2D = is2D;
        }

        /// <summary>
        /// initAnimator runs every frame but only does work until both the animator and the
        /// override controller exist. A touch is raycast only on a frame where the left button goes
        /// down, in 2D mode, with touch enabled and while IsIdle holds.
        /// </summary>
        private void Update()
        {
            initAnimator();
            if (!Input.GetMouseButtonDown(0))//MouseDown
            {
                return;
            }
            if (m_is2D)
            {
                if (m_touchFor2D)
                {
                    if (IsIdle())
                    {
                        DoRaycast();
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the state listener and the listeners added in Start. The OnEnable listeners are
        /// removed in OnDisable, which Unity calls before OnDestroy for an enabled component.
        /// </summary>
        void OnDestroy()
        {

            if (mListener != null)
            {
                mListener.Enter -= OnStateEnter;
                mListener.Exit -= OnStateExit;
            }
            EventDispatcher.Instance.RemoveListener("On_network_error", OnNetworkError);
            EventDispatcher.Instance.RemoveListener<bool, string>("on_can_go_long_idle", OnCanGoLongIdle);
            EventDispatcher.Instance.RemoveListener("on_show_first_score_panel", ShowScorePanel);
            EventDispatcher.Instance.RemoveListener("on_update_score", OnUpdateScore);
            EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnPause);
            LogUtils.d(TAG, "model animator destory...");
        }

        /// <summary>
        /// Registers this animator, under its GameObject tag, with a ModelAnimatorManager. The
        /// target is looked up first by name and then by tag. When both lookups succeed,
        /// registration happens twice, and mParentModelAnimator keeps the manager found by tag.
        /// </summary>
        public virtual void BindToManager()
        {
            if (string.IsNullOrEmpty(bindToGameObject))
            {
                LogUtils.d("dev Unity--->ModelAnimator bindToGameObject is null");
                return;
            }
            GameObject go = GameObject.Find(bindToGameObject);
            if (go != null)
            {
                ModelAnimatorManager bt = go.GetComponent<ModelAnimatorManager>();
                if (bt != null)
                {
                    mParentModelAnimator = bt;

                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d(TAG, "mark success " + this.tag);
                    }
                    bt.SetSubModelAnimator(this.tag, this);
                }
            }
            else
            {
                LogUtils.d(TAG, "go(Find(bindToGameObject)) is null");
            }

            go = GameObject.FindGameObjectWithTag(bindToGameObject);
            if (go != null)
            {
                ModelAnimatorManager bt = go.GetComponent<ModelAnimatorManager>();
                if (bt != null)
                {
                    mParentModelAnimator = bt;
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d(TAG, "mark success " + this.tag);
                    }
                    bt.SetSubModelAnimator(this.tag, this);
                }
            }
            else
            {
                LogUtils.d("dev Unity--->ModelAnimator go(FindGameObjectWithTag(bindToGameObject)) is null");
            }
        }

        /// <summary>
        /// isEnable keeps the six dispatcher listeners from being added twice. The state listener
        /// is hooked here only when the animator already has a controller; on first enable the
        /// animator is still null, so initAnimator does the hooking.
        /// </summary>
        void OnEnable()
        {
            if (isEnable)
            {
                return;
            }
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                if (LogUtils.EnableLog)
                {
                    LogUtils.d(TAG, modelTag + " Init StateListener");
                }
                mListener = animator.GetBehaviour<AnimatorStateListener>();
                if (mListener != null)
                {
                    mListener.Enter += OnStateEnter;
                    mListener.Exit += OnStateExit;
                }
            }
            EventDispatcher.Instance.AddListener("on_wake_up", OnWakeUp);
            EventDispatcher.Instance.AddListener<string>("on_intent", OnIntent);
            EventDispatcher.Instance.AddListener("on_finish_m4a_audio", OnFinish);
            EventDispatcher.Instance.AddListener("on_start_asr", OnStartAsrAnimation);
            EventDispatcher.Instance.AddListener("on_back_to_idle", OnBackToIdle);
            EventDispatcher.Instance.AddListener("on_power_off", OnPowerOff);
            isEnable = true;
        }

        /// <summary>
        /// Mirrors OnEnable. The isEnable check turns a second disable into a no-op.
        /// </summary>
        void OnDisable()
        {
            if (!isEnable)
            {
                return;
            }
            isEnable = false;
            EventDispatcher.Instance.RemoveListener("on_wake_up", OnWakeUp);
            EventDispatcher.Instance.RemoveListener<string>("on_intent", OnIntent);
            EventDispatcher.Instance.RemoveListener("on_finish_m4a_audio", OnFinish);
            EventDispatcher.Instance.RemoveListener("on_start_asr", OnStartAsrAnimation);
            EventDispatcher.Instance.RemoveListener("on_back_to_idle", OnBackToIdle);
            EventDispatcher.Instance.RemoveListener("on_power_off", OnPowerOff);
        }

        private void OnPowerOff()
        {
            LogUtils.d(TAG, "OnPowerOff---->");
        }

        private void OnBackToIdle()
        {
            LogUtils.d(TAG, " OnBackToIdle--------");
        }

        private void OnStartAsrAnimation()
        {
            LogUtils.d(TAG, "-----OnStartAsrAnimation----");
        }

        private void OnFinish()
        {
            LogUtils.d(TAG, " finish animation--------");
        }
        private void OnWakeUp()
        {
            LogUtils.d(TAG, " play wake up animation--------");           
        }

        private void OnIntent(string intentStr)
        {
            LogUtils.d(TAG, " OnIntent--------" + intentStr);
        }
        /// <summary>
        /// Wraps the animator's controller in an AnimatorOverrideController, so individual clips
        /// can be swapped by slot name. It keeps retrying on each call while either field is null,
        /// which covers an Animator or controller that appears after Awake.
        /// </summary>
        private void initAnimator()
        {
            if (animator == null || animatorOverrideController == null)
            {
                animator = GetComponent<Animator>();
                if (animator != null && animator.runtimeAnimatorController != null)
                {
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d(TAG, modelTag + " Init OverrideController");
                    }
                    // Assigning the override back makes the animator play through it. Every later
                    // slot write goes to this object.
                    animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
                    animator.runtimeAnimatorController = animatorOverrideController;
                    mListener = animator.GetBehaviour<AnimatorStateListener>();
                    if (mListener != null)
                    {
                        mListener.Enter += OnStateEnter;
                        mListener.Exit += OnStateExit;
                    }
                }
            }
        }

        System.Diagnostics.Stopwatch mStopwatch = new System.Diagnostics.Stopwatch();

        private void InitIntentActionCfg()
        {
            int botId = UInfoUtils.GetBotId();
            m_dic = new Dictionary<string, IntentActionInfo>();
            TextAsset txt = Resources.Load(botId + "/intentAction") as TextAsset;
            string jsonStr = txt.text;
            var jsonObject = Json.Deserialize(jsonStr) as Dictionary<string, object>;

            if (jsonObject == null) { }

            var jsonObject2 = jsonObject[Convert.ToString(botId)] as Dictionary<string, object>;

            var jsonObject3 = jsonObject2["intentAction"] as Dictionary<string, object>;
            foreach (var item in jsonObject3)
            {
                IntentActionInfo info = new IntentActionInfo();
                info.intentName = item.Key;
                var jsonObject4 = jsonObject3[((object)item.Key).ToString()] as Dictionary<string, object>;
                var jsonObject5 = jsonObject4["actionList"] as List<object>;
                foreach (var item5 in jsonObject5)
                {
                    string obj = item5.ToString();
                    info.actionList.Add(obj);
                }
                info.isLoop = int.Parse(jsonObject4["isLoop"].ToString()) == 1;//1:循环;

                var jsonObject6 = jsonObject4["endActionList"] as List<object>;
                foreach (var item6 in jsonObject6)
                {
                    string obj = item6.ToString();
                    info.endActionList.Add(obj);
                }

                m_dic.Add(item.Key, info);
            }

        }

        Dictionary<string, IntentActionInfo> m_dic;

        private void LoadLocalAnimationClipForTest()
        {
            AnimationClipData animationClipData = Resources.Load<AnimationClipData>("Animation/SunShangXiangAnimatorClipData");
            if (animationClipData != null)
            {
                if (animationClipData.Animations != null)
                {
                    AddAnimatinClipData(animationClipData.Animations);
                }
            }
        }

        /// <summary>
        /// Preloads the scene_welcome clip and audio from the current bot's bundle path, so they
        /// are cached before the first task runs. Each is added only when its load returned a
        /// non-null asset.
        /// </summary>
        private void LoadLocalAnimationClip()
        {
            List<AudioClip> mp3List = new List<AudioClip>();
            List<AnimationClip> clipList = new List<AnimationClip>();
            BotResInfos btInfo = UASceneManager.self.GetCurrentResInfos();
            AvatarInfo autAvatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(btInfo.botId, UInfoUtils.GetUid(), btInfo.avcVersion);
            AnimationClip animationClip = ResourceUtils.LoadResourceFromAb("scene_welcome", "scene_welcome", ResourceUtils.GetResPathStr(btInfo.botId, btInfo.avcVersion), "AnimationClip") as AnimationClip;
            clipList.Add(animationClip);
            AudioClip audioClip = ResourceUtils.LoadResourceFromAb("scene_welcome", "scene_welcome", ResourceUtils.GetResPathStr(btInfo.botId, btInfo.avcVersion), "AudioClip") as AudioClip;
            mp3List.Add(audioClip);
            if (animationClip != null)
            {
                AddAnimatinClipData(clipList);
            }
            if (audioClip != null)
            {
                AddAudioClipData(mp3List);
            }
        }

        private void StartLoad(string path, string resName)
        {
            LogUtils.d(TAG, "path--->" + path + ", resName=->" + resName);
            AssetBundle asseBundle = AssetBundle.LoadFromFile(path);
            AnimationClip ac = asseBundle.LoadAsset<AnimationClip>(resName);
            LogUtils.d(TAG, "ac---> " + ac.name);
        }

        private IEnumerator LoadResByWWW(string path, string resName)
        {
            WWW www = new WWW(path);
            while (!www.isDone)
            {
                yield return null;
            }
            AssetBundle asseBundle = AssetBundle.LoadFromFile(path);
            LogUtils.d(TAG, "ab is null --> " + (asseBundle == null));
            AnimationClip ac = asseBundle.LoadAsset<AnimationClip>(resName);
            LogUtils.d(TAG, "ac---> " + ac.name);
        }

        AssetBundle m_bundle;
        private IEnumerator LoadAssetBundle()
        {
            string assetBundlePath = Application.streamingAssetsPath + "/bin/idle01";
            LogUtils.d(TAG, "assetBundlePath--->" + assetBundlePath);
            WWW www = new WWW(assetBundlePath);

            while (!www.isDone)
            {
                yield return null;
            }

            m_bundle = AssetBundle.LoadFromFile(assetBundlePath);
            AnimationClip ac = m_bundle.LoadAsset<AnimationClip>("idle01");
            LogUtils.d("LoadAssetBundle over!--->" + (m_bundle == null));
        }

        /// <summary>
        /// Alternates 1, 0, 1, 0 as idle clips end. OnAnimationEndForBasic queues an extra
        /// idle-family action each time it reaches 0.
        /// </summary>
        private int idleCount = 0;//等于2时，添加待机动作

        /// <summary>
        /// Called by the state listener. Entering the idle state clears actionType and
        /// autoGoToIdle, so values from the last action list do not stay set while idle.
        /// </summary>
        public void OnStateEnter(AnimatorStateInfo stateInfo)
        {
            mCurAnimationState = stateInfo;
            if (stateInfo.IsName(STATE_IDLE))
            {
                animator.SetInteger(PARAM_ACTION_TYPE, 0);
                animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
            }

            AnimatorClipInfo[] acis = animator.GetCurrentAnimatorClipInfo(0);
            if (acis != null && acis.Length > 0)
            {
            }
        }

        public void OnStateExit(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName(STATE_IDLE))
            {
            }
            AnimatorClipInfo[] acis = animator.GetCurrentAnimatorClipInfo(0);
            if (acis != null && acis.Length > 0)
            {
            }
        }

        /// <summary>
        /// Null until initAnimator has found an animator with a controller.
        /// </summary>
        public AnimatorOverrideController GetAnimatorOverrideController()
        {
            return animatorOverrideController;
        }

        #region 用于ModelInstance控制

        /// <summary>
        /// Skips null entries. Dictionary.Add throws ArgumentException when the name is already
        /// present, so a caller that may repeat a clip must check mAudioClipDic first, as
        /// LoadSingleAnim does.
        /// </summary>
        public void AddAudioClipData(List<AudioClip> list)
        {
            foreach (AudioClip audioClip in list)
            {
                if (audioClip == null)
                {
                    continue;
                }
                mAudioClipDic.Add(audioClip.name, audioClip);
            }
        }

        private void AddSingleAudioClipData(AudioClip audioClip)
        {
            List<AudioClip> list = new List<AudioClip>();
            list.Add(audioClip);
            AddAudioClipData(list);
        }

        public bool HasAudio(string actionName)
        {
            AudioClip ac;
            return mAudioClipDic.TryGetValue(actionName, out ac);
        }

        /// <summary>
        /// Caches each new clip by name and injects its callbacks. A clip already cached as the
        /// same object is skipped, which keeps its events from being added twice; a different clip
        /// with an existing name still reaches Add, which throws. Each clip gets OnAnimationStart
        /// at time 0 and OnAnimationEnd 0.2 s before its end, for example at 1.8 s of a 2.0 s clip.
        /// Names containing dance also get OnAnimationMiddle at half length, 1.0 s in that example.
        /// </summary>
        public void AddAnimatinClipData(List<AnimationClip> list)
        {
            if (list != null && list.Count > 0)
            {
                foreach (AnimationClip animationClip in list)
                {
                    if (animationClip == null || mAnimationDic.ContainsValue(animationClip))
                    {
                        continue;
                    }
                    LogUtils.d(TAG, string.Format("AddAnimatinClipData {0}", animationClip.name));
                    mAnimationDic.Add(animationClip.name, animationClip);
                    AnimationEvent ae = new AnimationEvent();
                    ae.time = 0;
                    ae.functionName = "OnAnimationStart";
                    // Events are added to the clip asset itself and are resolved by function name
                    // on the GameObject, so these strings must match the private handler methods
                    // below.
                    animationClip.AddEvent(ae);
                    ae = new AnimationEvent();
                    ae.time = animationClip.length - 0.2f;//每一个动作结尾设置修正值0.2f; 这个参数由动作编写师给出
                    ae.functionName = "OnAnimationEnd";
                    animationClip.AddEvent(ae);
                    if(animationClip.name.Contains("dance")){
                        LogUtils.d(TAG,"====animationClip.name====="+animationClip.name);
                        ae = new AnimationEvent();
                        ae.time = animationClip.length*0.5f;
                        ae.functionName = "OnAnimationMiddle";
                        animationClip.AddEvent(ae);
                    }
                }
                // The idle pool is rebuilt once per batch, after all the clips in the list have
                // been cached.
                refreshBasicAnimationList();
            }
        }

        private void AddSingleAnimClipData(AnimationClip animClip)
        {
            List<AnimationClip> list = new List<AnimationClip>();
            list.Add(animClip);
            AddAnimatinClipData(list);
        }

        /// <summary>
        /// This matches idle case-sensitively, unlike the lower-cased check in
        /// OnAnimationEndForBasic.
        /// </summary>
        private void refreshBasicAnimationList()
        {
            mBasicAnimationList.Clear();
            foreach (KeyValuePair<string, AnimationClip> kv in mAnimationDic)
            {
                if (kv.Value != null && kv.Value.name.Contains(STATE_IDLE))
                {
                    mBasicAnimationList.Add(kv.Value.name);
                }
            }
        }
        #endregion

        #region 动画播放相关接口

        /// <summary>
        /// 添加可被打断的动作
        /// </summary>
        /// <param name="animationName"></param>
        public AnimationClip AddAnimation(string animationName, bool loop = false)
        {
            return AddAnimationList(new string[] { animationName }, loop);
        }
        /// <summary>
        /// 添加可被打断的动作
        /// </summary>
        /// <param name="animationList"></param>
        /// <param name="isLastLoop"></param>
        public AnimationClip AddAnimationList(string[] animationList, bool isLastLoop = false)
        {
            if (LogUtils.EnableLog)
            {
                StringBuilder sb = new StringBuilder(20);
                sb.Append("AddAnimationList: count " + animationList.Length);
                for (int i = 0; i < animationList.Length; i++)
                {
                    sb.Append(animationList[i] + " ");
                }
                sb.Append("isLastLoop " + isLastLoop);
                LogUtils.d(TAG, sb.ToString());
            }

            // Interruptible queueing. This first pass only checks, on the calling thread, that at
            // least one name resolves to a clip (loading on a cache miss), and it returns the last
            // clip found. The slot writes happen later on the main thread, and whether the normal
            // or the continue path runs depends on isNeedContinue when the queued callback
            // executes, not at call time.
            AnimationClip ret = null;
            // Only the first 15 names, the number of list slots, are considered; extra names are
            // ignored.
            int cnt = Math.Min(animationList.Length, listClipName.Length);

            for (int i = 0; i < cnt; i++)
            {
                AnimationClip nextAc = GetAnimationClip(animationList[i]);
                if (nextAc != null)
                {
                    ret = nextAc;
                }
            }
            if (ret == null)
            {
                return null;
            }
            Loom.QueueOnMainThread(() =>
            {
                if (isNeedContinue)
                {
                    AddAnimationListContinue(animationList, isLastLoop);
                }
                else
                {
                    AddAnimationListNormal(animationList, isLastLoop);
                }
            });

            return ret;
        }

        /// <summary>
        /// 设置为不可被打断的动作
        /// </summary>
        /// <param name="animationName"></param>
        public AnimationClip SetAnimation(string animationName, bool loop=false)
        {
            return SetAnimationList(new string[] { animationName },loop);
        }

        /// <summary>
        /// 设置为不可被打断的动作动作列表(外部调用)
        /// </summary>
        /// <param name="animationList"></param>
        /// <param name="isLastLoop">List是否在结尾循环</param>
        public AnimationClip SetAnimationList(string[] animationList, bool isLastLoop)
        {
            // Non-interruptible start. A null list returns null without queueing anything.
            if (animationList == null)
            {
                if (LogUtils.EnableLog)
                {
                    LogUtils.d(TAG, "IsIdle is not idle");
                }
                return null;
            }
            if (LogUtils.EnableLog)
            {
                StringBuilder sb = new StringBuilder(20);
                sb.Append("SetAnimationList: count " + animationList.Length);
                for (int i = 0; i < animationList.Length; i++)
                {
                    sb.Append(animationList[i] + " ");
                }
                sb.Append("isLastLoop " + isLastLoop);
                LogUtils.d(TAG, sb.ToString());
            }
            // As in AddAnimationList, this pass only resolves names so the caller gets the last
            // available clip. Nothing is played when no name resolves.
            AnimationClip lastAc = null;
            int cnt = Math.Min(animationList.Length, listClipName.Length);
            for (int i = 0; i < cnt; i++)
            {
                AnimationClip nextAc = GetAnimationClip(animationList[i]);
                if (nextAc != null)
                {
                    lastAc = nextAc;
                }
            }
            if (lastAc == null)
            {
                LogUtils.e(TAG, "lastAc is null");
                return null;
            }

            // On the main thread, slot i receives the clip for name i, so an unresolved name
            // leaves that slot with its previous clip, and actionType is set to the number of
            // names c, not the number found j. For example, ["a", "missing", "b"] writes list01
            // and list03, sets actionType to 3, and plays list01 because j is 2.
            Loom.QueueOnMainThread(() =>
            {
                int j = 0;
                int c = Math.Min(animationList.Length, listClipName.Length);
                for (int i = 0; i < c; i++)
                {
                    AnimationClip nextAc = GetAnimationClip(animationList[i]);
                    if (nextAc != null)
                    {
                        j++;
                        LogUtils.d(TAG, modelTag + " 11change From " + listClipName[i] + " to " + nextAc.name);
                        animatorOverrideController[listClipName[i]] = nextAc;
                    }
                }
                LogUtils.d(TAG, "11count = " + c + " isLastLoop = " + isLastLoop);
                animator.SetBool(PARAM_AUTO_GO_TO_IDLE, !isLastLoop);
                animator.SetInteger(PARAM_ACTION_TYPE, c);
                //让最后的一段动画循环
                if (isLastLoop)
                {
                    isNeedContinue = true;
                    continueCount = c;
                }
                if (LogUtils.EnableLog)
                {
                    LogUtils.d(TAG, "go to State: " + j + " " + STATE_LIST_ITEMS[0]);
                }
                if (j > 0)
                {
                    // Unlike the Add paths, which only set parameters, this calls Play on list01
                    // at normalized time 0.
                    animator.Play(STATE_LIST_ITEMS[0], 0, 0);
                }
            });
            return lastAc;
        }

        /// <summary>
        /// 设定普通Action
        /// </summary>
        /// <param name="animationList"></param>
        /// <param name="isLastLoop"></param>
        AnimationClip AddAnimationListNormal(string[] animationList, bool isLastLoop)
        {
            if (LogUtils.EnableLog)
            {
                LogUtils.d(TAG, "animationList: " + animationList.Length);
            }

            // Resolves the names first and gives up when none exist. It then returns null unless
            // Start has finished and IsIdle holds, so a normal add never overwrites slots while a
            // non-idle action is playing.
            AnimationClip lastAc = null;
            int cnt = Math.Min(animationList.Length, listClipName.Length);
            for (int i = 0; i < cnt; i++)
            {
                AnimationClip nextAc = GetAnimationClip(animationList[i]);
                if (nextAc != null)
                {
                    lastAc = nextAc;
                }
            }
            if (lastAc == null)
            {
                return null;
            }

            if (!IsReady || !IsIdle() || animationList.Length == 0)
            {
                if (LogUtils.EnableLog)
                {
                    LogUtils.d(TAG, "Is not Ready");
                }
                return null;
            }
            // Found clips are packed into consecutive slots starting at list01, skipping
            // unresolved names. For example, ["a", "missing", "b"] puts a in list01 and b in
            // list02, and sets actionType to 2. Only parameters are set here; nothing calls Play.
            int j = 0;
            for (int i = 0; i < cnt; i++)
            {
                AnimationClip nextAc = GetAnimationClip(animationList[i]);
                if (nextAc != null)
                {
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d(TAG, "22change From " + listClipName[j] + " to " + animationList[i]);
                    }
                    animatorOverrideController[listClipName[j]] = nextAc;
                    j++;
                }
            }
            animator.SetBool(PARAM_AUTO_GO_TO_IDLE, !isLastLoop);
            animator.SetInteger(PARAM_ACTION_TYPE, j);
            //让最后的一段动画循环
            if (isLastLoop)
            {
                isNeedContinue = true;
                continueCount = j;
            }
            return lastAc;
        }

        /// <summary>
        /// 继续播放动画
        /// </summary>
        /// <param name="animationList"></param>
        /// <param name="isLastLoop"></param>
        AnimationClip AddAnimationListContinue(string[] animationList, bool isLastLoop)
        {
            if (LogUtils.EnableLog)
            {
                LogUtils.d(TAG, "animationList: " + animationList.Length);
            }

            // Appends after the slots filled by the previous looping list. With continueCount 2
            // and three names, cnt is min(5, 15) = 5, names 0 to 2 map to indices 2 to 4, and
            // found clips go into list03 onward. The total is capped at 15 slots, so names beyond
            // the last slot are dropped. Unlike the normal path, this checks neither IsReady nor
            // IsIdle.
            AnimationClip lastAc = null;
            int cnt = Math.Min(animationList.Length + continueCount, listClipName.Length);
            for (int i = continueCount; i < cnt; i++)
            {
                AnimationClip nextAc = GetAnimationClip(animationList[i - continueCount]);
                if (nextAc != null)
                {
                    lastAc = nextAc;
                }
            }
            if (lastAc == null)
            {
                return null;
            }

            
            int j = continueCount;
            for (int i = continueCount; i < cnt; i++)
            {
                AnimationClip nextAc = GetAnimationClip(animationList[i - continueCount]);
                if (nextAc != null)
                {
                    if (LogUtils.EnableLog)
                    {
                        LogUtils.d(TAG, "33change From " + listClipName[j] + " to " + nextAc.name);
                    }
                    animatorOverrideController[listClipName[j]] = nextAc;
                    j++;
                }
            }
            // actionType becomes the total number of slots in use, old plus new: 5 in the example
            // when all three names resolve.
            animator.SetBool(PARAM_AUTO_GO_TO_IDLE, !isLastLoop);
            animator.SetInteger(PARAM_ACTION_TYPE, j);
            //让最后的一段动画循环
            if (isLastLoop)
            {
                isNeedContinue = true;
                continueCount = j;
            }
            else
            {
                isNeedContinue = false;
                continueCount = 0;
            }
            return lastAc;
        }

        /// <summary>
        /// Uses the same readiness and null rules as IsIdle, but only the clip name decides; task
        /// types are not consulted.
        /// </summary>
        public bool isShortIdle()
        {
            if (!IsReady)
            {
                return false;
            }
            if (mCurAnimation == null || string.IsNullOrEmpty(mCurAnimation.name))
            {
                return true;
            }
            return mCurAnimation.name.Contains(STATE_IDLE);
        }

        /// <summary>
        /// Substring match on the current clip's name. With no current clip, it returns true for
        /// any name.
        /// </summary>
        public bool isAnimSpecified(string animName)
        {
            if (!IsReady)
            {
                return false;
            }
            if (mCurAnimation == null || string.IsNullOrEmpty(mCurAnimation.name))
            {
                return true;
            }
            return mCurAnimation.name.Contains(animName);
        }

        /// <summary>
        /// Not ready means not idle, and having no clip started yet counts as idle. Otherwise, task
        /// types 5, 6, 7, 11 and 12 count as idle whatever is playing, as does any clip whose name
        /// contains idle. Update, AddAnimationListNormal and ResetToIdle all gate on this.
        /// </summary>
        public bool IsIdle()
        {
            if (!IsReady)
            {
                return false;
            }
            if (mCurAnimation == null || string.IsNullOrEmpty(mCurAnimation.name))
            {
                return true;
            }
            int taskType = SpeechActionTaskManager.GetInstance().GetCurTaskType();
            return (taskType == 5 || 
                taskType == 6 || 
                taskType == 11 || 
                taskType == 12 || 
                taskType == 7 
                        || mCurAnimation.name.Contains(STATE_IDLE)
                        );
        }

        #endregion

        /// <summary>
        /// Invoked by the event injected at time 0. The clip becomes mCurAnimation and, in 3D mode,
        /// the props it needs are shown. All audio is stopped, and the same-named audio clip, if
        /// cached, starts with OnAudioFinish as its callback. Start notifications then go out with
        /// type 1.
        /// </summary>
        private void OnAnimationStart(AnimationEvent ae)
        {
            mCurAnimation = ae.animatorClipInfo.clip;
            if (!m_is2D)
            {
                ResetItemMeshByAnimName(mCurAnimation.name);
            }
            mAudioPlayer.StopAll();
            AudioClip audioClip;
            if (mAudioClipDic.TryGetValue(ae.animatorClipInfo.clip.name, out audioClip))
            {
                mAudioPlayer.PlayAudio(audioClip, OnAudioFinish);
            }

            UniEventManager.Instance.Raise(new AnimationUniEvent() { type = 1, modelName = modelTag, animationName = ae.animatorClipInfo.clip.name });
            
            EventDispatcher.Instance.Dispatch("on_animation_start", ae.animatorClipInfo.clip.name);
        }

        /// <summary>
        /// Dance clips only. The coroutine waits half the clip length minus 0.1 s from the
        /// midpoint. For a 4.0 s clip, the midpoint fires at 2.0 s and this extra on_animation_end
        /// goes out at about 3.9 s, after the regular end event at 3.8 s.
        /// </summary>
        private void OnAnimationMiddle(AnimationEvent ae)
        {
            LogUtils.d(TAG,"==OnAnimationMiddle==="+ae.animatorClipInfo.clip.name);
            float time = ae.animatorClipInfo.clip.length*0.5f - 0.1f;
            m_animCoroutine = Wait(time, ae.animatorClipInfo.clip.name);
            StartCoroutine(m_animCoroutine);
        }

        /// <summary>
        /// After the wait, sends on_animation_end with the dance clip's name and clears the stored
        /// coroutine handle.
        /// </summary>
        private IEnumerator Wait(float time,string animName)
        {
            yield return AssetItemCoroutineUtils.GetWaitForSeconds(time);
            LogUtils.d(TAG,"======finish========="+animName);
            EventDispatcher.Instance.Dispatch("on_animation_end", animName);
            if(m_animCoroutine!=null){
                StopCoroutine(m_animCoroutine);
            }
            m_animCoroutine = null;
        }

        /// <summary>
        /// The animation is looked up by the audio clip's name, which matches the animation's name.
        /// Blend shapes are reset when the audio ends, whatever animation is playing at that
        /// moment.
        /// </summary>
        private void OnAudioFinish(AudioClip audioClip)
        {
            AnimationClip ac = GetAnimationClip(audioClip.name);
            ResetBlendShape();
            LogUtils.d("dev Unity--->ModelAnimator audio clip-->" + audioClip.name + " finish-->" + ac.name);
        }

        /// <summary>
        /// Invoked 0.2 s before the clip's end. Idle bookkeeping runs first and may queue the next
        /// idle-family action; then the clip's paired audio is stopped and end notifications go out
        /// with type 2.
        /// </summary>
        private void OnAnimationEnd(AnimationEvent ae)
        {
            OnAnimationEndForBasic(ae.animatorClipInfo.clip);
            StopMusic(ae.animatorClipInfo.clip);
            UniEventManager.Instance.Raise(new AnimationUniEvent() { type = 2, modelName = modelTag, animationName = ae.animatorClipInfo.clip.name });
            EventDispatcher.Instance.Dispatch("on_animation_end", ae.animatorClipInfo.clip.name);
            if (ae.animatorClipInfo.clip.isLooping)
            {
                return;
            }
        }

        private void OnAnimationEvent(AnimationEvent ae)
        {
        }
        /// <summary>
        /// Stops audio by the animation's name, which works because audio and animation clips share
        /// names. Clips without paired audio are left alone.
        /// </summary>
        private void StopMusic(AnimationClip ac)
        {
            AudioClip audioClip;
            if (mAudioClipDic.TryGetValue(ac.name, out audioClip))
            {
                mAudioPlayer.Stop(ac.name);
            }
        }

        /// <summary>
        /// Returns at once when IsIdle already holds. Otherwise the animator work runs on the main
        /// thread: the current clip's audio stops, both parameters are cleared and the idle state
        /// restarts from time 0. The continue state is cleared immediately on the calling thread,
        /// so the next add starts at list01.
        /// </summary>
        public void ResetToIdle()
        {
            LogUtils.d(TAG, "ResetToIdle");
            if (IsIdle())
            {
                return;
            }
            Loom.MakeSureRunInMainThread(() =>
            {
                if (animator != null)
                {
                    StopMusic(mCurAnimation);
                    animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                    animator.SetInteger(PARAM_ACTION_TYPE, 0);
                    animator.Play(STATE_IDLE, 0, 0);
                }
            });
            isNeedContinue = false;
            continueCount = 0;
        }

        /// <summary>
        /// 用来解决动画瞬间切换问题
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AnimationClip ChangeIdleAnimation(string name)
        {
            // Swaps the clip behind the idle slot without touching any parameter or calling Play.
            // Off the main thread, the write is queued through Loom, because every write to the
            // override controller here happens on the main thread.
            AnimationClip ac = GetAnimationClip(name);
            if (ac != null)
            {
                if (LogUtils.EnableLog)
                {
                }
                if (Loom.IsMainThread)
                {
                    animatorOverrideController[idleClipName] = ac;
                }
                else
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        animatorOverrideController[idleClipName] = ac;
                    });
                }
            }
            return ac;
        }

        /// <summary>
        /// Change the default clips to the clips who's name is name shown below
        /// </summary>
        /// <param name="name"></param>
        public virtual AnimationClip SetIdleAnimation(string name)
        {
            // Swaps the idle clip and immediately plays idle from time 0 with both parameters
            // cleared. The continue state and the prop meshes are reset even when the name does
            // not resolve.
            AnimationClip ac = GetAnimationClip(name);
            if (ac != null)
            {
                if (LogUtils.EnableLog)
                {
                }
                if (Loom.IsMainThread)
                {
                    animatorOverrideController[idleClipName] = ac;
                    animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                    animator.SetInteger(PARAM_ACTION_TYPE, 0);
                    animator.Play(STATE_IDLE, 0, 0);
                }
                else
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        animatorOverrideController[idleClipName] = ac;
                        animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                        animator.SetInteger(PARAM_ACTION_TYPE, 0);
                        animator.Play(STATE_IDLE, 0, 0);
                    });
                }
            }

            isNeedContinue = false;
            continueCount = 0;
            ResetItemMeshScale();
            return ac;
        }

        IEnumerator Wait(SAMsg msg)
        {
            yield break;
        }

        /// <summary>
        /// Asks the animator for layer 0's first current clip, while mCurAnimation follows the
        /// injected start events instead.
        /// </summary>
        public AnimationClip GetCurrent()
        {
            if (animator != null)
            {
                AnimatorClipInfo[] acis = animator.GetCurrentAnimatorClipInfo(0);
                if (acis != null && acis.Length > 0)
                {
                    return animator.GetCurrentAnimatorClipInfo(0)[0].clip;
                }
            }
            return null;
        }

        // Check if dictionary have AnimationClip, else plan to load it
        public AnimationClip GetAnimationClip(string name)
        {
            // A cache miss triggers LoadSingleAnim for the name, and the dictionary is read again
            // afterwards, so a clip is returned only if that load added it before returning. Every
            // name-based method here, including the queueing ones, can therefore cause bundle
            // loads. A null name makes ContainsKey throw.
            if (mAnimationDic.ContainsKey(name))
            {
            }
            else
            {
                LoadSingleAnim(name);
            }
            AnimationClip ac;
            if (mAnimationDic.TryGetValue(name, out ac))
            {
                return ac;
            }
            return null;
        }

        /// <summary>
        /// 当播放idle类动作结束后，间隔触发一个待机动作
        /// </summary>
        /// <param name="clip"></param>
        private void OnAnimationEndForBasic(AnimationClip clip)
        {
            // For example, three idle endings move idleCount to 1, 0 and 1. The second one picks a
            // random idle-family clip and queues it through AddAnimation, which is interruptible.
            if (clip != null && clip.name.ToLower().Contains(STATE_IDLE))
            {
                idleCount++;
                idleCount %= 2;
                LogUtils.d(TAG, string.Format("idleCount: {0:d}", idleCount));
                if (idleCount == 0)
                {
                    //实现额外的动作播放
                    AnimationClip ac = GetBasicAnimationClip();
                    if (ac != null)
                    {
                        //如果立刻出现动画卡顿，请差异动画资源播放的各个时间节点，如果卡顿在其中找到临界点，然后到资源开发者那边协调资源开发
                        AddAnimation(ac.name);
                    }
                }
            }
        }

        /// <summary>
        /// Uniform pick from mBasicAnimationList. r.Next(0, Count) excludes Count, so the index is
        /// always valid. Returns null when the list is empty.
        /// </summary>
        private AnimationClip GetBasicAnimationClip()
        {
            if (mBasicAnimationList != null && mBasicAnimationList.Count > 0)
            {
                System.Random r = new System.Random();
                int tmpIndex = r.Next(0, mBasicAnimationList.Count);
                string name = mBasicAnimationList[tmpIndex];
                if (mAnimationDic.ContainsKey(name))
                {
                    return mAnimationDic[name];
                }
            }
            return null;
        }

        /// <summary>
        /// 显示物体模型缩放
        /// </summary>
        public void ResetItemMeshScale() {
            // Nothing is scaled here: every enabled prop renderer from m_itemMeshNameList is
            // disabled. Skipped in 2D mode, where m_smrs is not used.
            if (m_is2D)
            {
                return;
            }
            for (int i = 0; i < m_smrs.Length; i++)
            {
                SkinnedMeshRenderer smr = m_smrs[i];
                if (m_itemMeshNameList.Contains(smr.name))
                {
                    if (smr.enabled)
                    {
                        smr.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps an animation name to the comma-separated props it shows. Every check runs, so when
        /// a name contains several keys the last match wins, and a name with no key returns
        /// string.Empty, which hides all props. For example, a name containing sleep01 returns
        /// ShaFa_mesh.
        /// </summary>
        private string FilterAnimMesh(string animName) {
            string str = string.Empty;
            if (animName.Contains("draw01"))
            {
                str = "HuaJia_mesh,SePan_mesh,HuaBi_mesh";
            }
            if (animName.Contains("draw02"))
            {
                str = "HuaJia_mesh,SePan_mesh,HuaBi_mesh";
            }
            if (animName.Contains("book01"))
            {
                str = "Shu_mesh,ShaFa_mesh";
            }
            if (animName.Contains("watchtv01"))
            {
                str = "PingMu_mesh,ShaFa_mesh";
            }
            if (animName.Contains("sleep02"))
            {
                str = "ShaFa_mesh";
            }
            if (animName.Contains("game02"))
            {
                str = "ShaFa_mesh,YouXiJi_mesh";
            }
            if (animName.Contains("game01"))
            {
                str = "ShaFa_mesh,YouXiJi_mesh";
            }
            if (animName.Contains("music02"))
            {
                str = "ShouYinJi_mesh";
            }
            if (animName.Contains("sleep01"))
            {
                str = "ShaFa_mesh";
            }
            if (animName.Contains("work01"))
            {
                str = "ShaFa_mesh,PingMu_mesh,JianPan_mesh";
            }
            if (animName.Contains("cafe01"))
            {
                str = "KaFei_mesh";
            }
            if (animName.Contains("cake01"))
            {
                str = "DanGao_mesh";
            }

            if (animName.Contains("flower01"))
            {
                str = "MeiGuiHua_mesh";
            }
            if (animName.Contains("lollipop01"))
            {
                str = "BangBangTang_mesh";
            }
            return str;
        }

        /// <summary>
        /// 操作过程中，隐藏物体模型
        /// </summary>
        public void ResetItemMeshByAnimName(string animName)
        {
            // Each prop renderer is enabled only if FilterAnimMesh lists it for this animation and
            // is disabled otherwise; renderers outside m_itemMeshNameList are never touched. For
            // example, for a name containing cafe01, KaFei_mesh turns on and every other prop
            // turns off.
            if (m_is2D)
            {
                return;
            }
            for (int i = 0; i < m_smrs.Length; i++)
            {
                SkinnedMeshRenderer smr = m_smrs[i];
                // The filter result depends only on animName, so it is the same on every
                // iteration.
                string str = FilterAnimMesh(animName);
                if (m_itemMeshNameList.Contains(smr.name))
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        if (smr.enabled)
                        {
                            smr.enabled = false;
                        }
                    }
                    else
                    {
                        string[] spliteArr = str.Split(",".ToCharArray());
                        var tmpList = new List<string>(spliteArr);
                        if (tmpList.Contains(smr.name))
                        {
                            if (!smr.enabled)
                            {
                                smr.enabled = true;
                            }
                        }
                        else
                        {
                            if (smr.enabled)
                            {
                                smr.enabled = false;
                            }
                        }
                    }
                }
            }
        }

        public void Print()
        {
        }

        void OnGUIxx()
        {
            GUIStyle gs = new GUIStyle();
            gs.normal.background = null;
            gs.normal.textColor = new Color(1, 0, 0);
            gs.alignment = TextAnchor.UpperRight;
            gs.fontSize = 72;
            string actionName = "无";
            if (mCurAnimation != null)
            {
                actionName = mCurAnimation.name;
            }
            GUI.Label(new Rect(Screen.width - 200, 400, 100, 100), string.Empty + actionName, gs);
        }

        /// <summary>
        /// Loads the clip and the same-named audio from the bundle named after acName, under the
        /// current bot's resource path. The load is timed with mStopwatch, which is reset so each
        /// log line shows one load. Audio is added only when no clip of that name is cached, which
        /// avoids the throw in AddAudioClipData. The clip list may hold null, which
        /// AddAnimatinClipData skips.
        /// </summary>
        private void LoadSingleAnim(string acName)
        {
            List<AudioClip> mp3List = new List<AudioClip>();
            List<AnimationClip> clipList = new List<AnimationClip>();
            LogUtils.d(TAG, "acName-->" + acName);
            mStopwatch.Start();
            BotResInfos btInfo = UASceneManager.self.GetCurrentResInfos();
            AvatarInfo autAvatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(btInfo.botId, UInfoUtils.GetUid(), btInfo.avcVersion);
            AnimationClip animationClip = ResourceUtils.LoadResourceFromAb(acName, acName, ResourceUtils.GetResPathStr(btInfo.botId, btInfo.avcVersion), "AnimationClip") as AnimationClip;
            clipList.Add(animationClip);
            AudioClip audioClip = ResourceUtils.LoadResourceFromAb(acName, acName, ResourceUtils.GetResPathStr(btInfo.botId, btInfo.avcVersion), "AudioClip") as AudioClip;
            mStopwatch.Stop();
            LogUtils.d(TAG, " load animclip-->" + acName + " time--->" + mStopwatch.ElapsedMilliseconds);
            mStopwatch.Reset();
            if (audioClip != null && !mAudioClipDic.ContainsKey(audioClip.name))
            {
                mp3List.Add(audioClip);
            }
            AddAnimatinClipData(clipList);
            AddAudioClipData(mp3List);
        }

        

		/// <summary>
		/// Requests four dance bundles through AssetManager. Each callback caches whatever
		/// animation and audio clips arrive, and the dance clips get their midpoint event as they
		/// enter the cache. Audio goes through AddAudioClipData, so a name already cached makes Add
		/// throw.
		/// </summary>
		public void LoadDanceAnim(){
			LogUtils.d(TAG,"======LoadDanceAnim=====");
			List<AudioClip> mp3List = new List<AudioClip>();
            List<AnimationClip> clipList = new List<AnimationClip>();
            BotResInfos btInfo = UASceneManager.self.GetCurrentResInfos();
			AvatarInfo autAvatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(btInfo.botId, UInfoUtils.GetUid(), btInfo.avcVersion);
			List<string> list = new List<string>{
				"scene_dance01","scene_dance02","scene_dance03","scene_dance04"
			};
			foreach(string str in list){
				AssetManager.Instance.LoadAsset(str, str, ResourceUtils.GetResPathStr(btInfo.botId, btInfo.avcVersion), typeof(AnimationClip), (UnityEngine.Object[] obj) =>
				{
	
	                if (obj != null)
	                {
	                    for (int i = 0; i < obj.Length; i++)
	                    {
	                        UnityEngine.Object tmp = obj[i];
	                        LogUtils.d(TAG, "tmp.name--->" + tmp.name);
	                        if (tmp is AnimationClip)
	                        {
	                            AddSingleAnimClipData((AnimationClip)tmp);
	                        }
	                        if (tmp is AudioClip)
	                        {
	                            AddSingleAudioClipData((AudioClip)tmp);
	                        }
	                    }
	                }
	            }, null, true);
			}
		}

        /// <summary>
        /// Picks the fade motion list asset by bot id. When the callback's list has at least one
        /// motion, it is handed to the CubismFadeController on this object. Start calls this only
        /// in 2D mode.
        /// </summary>
        public void LoadFadeMotionList() {
            LogUtils.i(TAG,"--LoadFadeMotionList---");
            List<string> list = new List<string>();
            BotResInfos btInfo = UASceneManager.self.GetCurrentResInfos();
            AvatarInfo autAvatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(btInfo.botId, UInfoUtils.GetUid(), btInfo.avcVersion);
            string str = string.Empty;
            if(btInfo.botId == UniConfig.BOTID_UKYO){
                str = "jyj.fademotionlist";
            }
            if(btInfo.botId == UniConfig.BOTID_NAKORURU){
                str = "nkll.fademotionlist";
            }
            AssetManager.Instance.LoadAsset(str, str, ResourceUtils.GetResPathStr(btInfo.botId, btInfo.avcVersion), typeof(GameObject), (UnityEngine.Object[] obj) =>
            {
                CubismFadeMotionList cfm = (CubismFadeMotionList)obj[0];
                LogUtils.d("cfm.MotionInstanceIds.Length--->"+cfm.MotionInstanceIds.Length);
                if (cfm.MotionInstanceIds.Length > 0)
                {
                    GetComponent<CubismFadeController>().CubismFadeMotionList = cfm;
                }
            }, null, true);
        }
    }
}
