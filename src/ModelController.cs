/*
 * Drives one model's Unity Animator by swapping clips into an AnimatorOverrideController that
 * wraps the animator's own controller. Start registers the component with the manager found under
 * UnityDirector.NAME, wraps the controller, loads clips from Resources and plays "idle01". Clips
 * are stored by name, and list requests place them in the fixed override slots list01 to list15,
 * then set the actionType and autoGoToIdle parameters. isNeedContinue and continueCount let a
 * later AddAnimationList append after the slots already filled. AnimationEvent callbacks are
 * forwarded to the manager and C2JavaBridge, and animator changes made off the main thread are
 * queued through Loom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Text;

public class ModelController : MonoBehaviour 
{
    /// <summary>
    /// Number of override slots. With the "{0:d2}" format and i + 1, Awake names them "list01" for
    /// i = 0 through "list15" for i = 14.
    /// </summary>
    private const int ITEM_COUNT = 15;

    /// <summary>
    /// Taken from the GameObject's tag in Awake. It prefixes the Resources asset name, so tag "X"
    /// loads "XAnimatorClipData", and it identifies this model in every clip callback.
    /// </summary>
    public string ModelId {get; set;}

    /// <summary>
    /// Key in the override controller whose clip the idle methods replace, while STATE_IDLE is the
    /// state name that is played and tested.
    /// </summary>
    public string idleClipName = "idle";
    public const string STATE_IDLE = "idle";

    /// <summary>
    /// Awake fills both arrays with the same names, so slot i's state name and its override key are
    /// the same string.
    /// </summary>
    public string[] STATE_LIST_ITEMS;
    public string[] listClipName;

    protected Animator animator;
    protected AnimatorOverrideController animatorOverrideController;


    protected AnimationClipData data;
    protected AnimatorStateListener mListener;
    protected AndroidJavaProxy mProxy;
    /// <summary>
    /// Describes the clip that most recently fired OnAnimationStart. IsIdle reads its
    /// AnimationName.
    /// </summary>
    protected ClipInfo mCurrentClipInfo = new ClipInfo();

    //current
    protected AnimatorStateInfo mCurAnimationState;
    protected AnimationClip mCurAnimation;

    protected ModelControllerManager mControllerManager;

    /// <summary>
    /// Set after a list whose last clip loops, so the next AddAnimationList appends instead of
    /// starting again from list01.
    /// </summary>
    private bool isNeedContinue;
    /// <summary>
    /// Number of slots already filled by the previous list, which is the first slot index that
    /// AddAnimationListContinue writes.
    /// </summary>
    private int continueCount;
    /// <summary>
    /// Position in playList used by prevAnimation, nextAnimation and replayAnimation.
    /// </summary>
    private int playIndex;
    private List<AnimationClip> playList;

    /// <summary>
    /// Clips keyed by name. A later clip with the same name replaces the earlier entry.
    /// </summary>
    protected Dictionary<string, AnimationClip> mAnimationDic = new Dictionary<string, AnimationClip>();
    /// <summary>
    /// Keyed by the clip object's GetHashCode, so GetClipInfo needs the same clip object rather
    /// than one with an equal name.
    /// </summary>
    protected Dictionary<int, ClipInfo> mClipInfoDic = new Dictionary<int, ClipInfo>();

    protected bool IsReady {get; set;}
    /// <summary>
    /// Starts true, so the first OnEnable, which runs before Start, returns at once and
    /// initAnimator does the listener setup. Only a re-enable after OnDisable reaches the subscribe
    /// code.
    /// </summary>
    protected bool isEnable = true;

    public AnimatorOverrideController GetAnimatorOverrideController() {
        return animatorOverrideController;
    }


    private void Awake() {
        // ModelId is set here in Awake so that it already holds the tag when Start builds the
        // Resources asset name.
        ModelId = tag;

        STATE_LIST_ITEMS = new string[ITEM_COUNT];
        listClipName = new string[ITEM_COUNT];
        for (int i = 0; i < STATE_LIST_ITEMS.Length; i++) {
             STATE_LIST_ITEMS[i] = String.Format("list{0:d2}", i + 1);
             listClipName[i] = STATE_LIST_ITEMS[i];
        }

    }

    /// <summary>
    /// When the director object or its ModelControllerManager is missing, mControllerManager stays
    /// null and clip callbacks go only to C2JavaBridge.
    /// </summary>
    public virtual void MarkToDirector() {
        GameObject go = GameObject.Find(UnityDirector.NAME);
        if (go != null) {
            ModelControllerManager mcm = go.GetComponent<ModelControllerManager>();
            if (mcm != null) {
                mControllerManager = mcm;
                if (mControllerManager != null) {
                    if (LogUtils.EnableLog) {
                    LogUtils.d("mark success " + tag);
                    }
                    mControllerManager.SetSubModelController(tag, this);
                }
            }
        }
    }

    private void OnEnable() {
        if (isEnable) {
            return;
        }
        if (animator != null &&  animator.runtimeAnimatorController != null) {
            if (LogUtils.EnableLog) {
            LogUtils.d(ModelId + " Init StateListener");
            }
            // After a disable and re-enable, fetches the listener again and subscribes both
            // handlers.
            mListener = animator.GetBehaviour<AnimatorStateListener>();
            if (mListener != null) {
                mListener.Enter += OnStateEnter;
                mListener.Exit += OnStateExit;
            }
        }
        isEnable = true;
    }

    private void OnDisable() {
        if (!isEnable) {
            return;
        }
        isEnable = false;
    }

    // Use this for initialization
    void Start () {
        // initAnimator and the clip load must run before SetIdleAnimation, because that call looks
        // up "idle01" in mAnimationDic and writes into the override controller. IsReady is set
        // last, so IsIdle returns false until this point.
        MarkToDirector();
        initAnimator();
        LoadLocalAnimationClip();
        if (Application.platform == RuntimePlatform.Android || 
            Application.platform == RuntimePlatform.IPhonePlayer) {
            // The proxy is created only on Android and iOS, so GetProxy returns null on every
            // other platform.
            mProxy = new ModelControllerProxy(this);

        }

        SetIdleAnimation("idle01");
        IsReady = true;
        if (LogUtils.EnableLog) {
        LogUtils.d(ModelId + " is ready");
        }
    }

    private void LoadLocalAnimationClip() {
        //Load From Resource For Test
        AnimationClipData clipData = Resources.Load<AnimationClipData>(ModelId + "AnimatorClipData");
        // A missing asset leaves the clip dictionary empty, and clips can still arrive later
        // through AddAnimationClipData.
        if (clipData == null) {
            return;
        }
        AddAnimationClipData(clipData.Animations);
    }

    void OnDestroy () {
        
        if (mListener != null) {
            mListener.Enter -= OnStateEnter;
            mListener.Exit -= OnStateExit;
        }
    
    }

    // Update is called once per frame
    void Update () {
        // Runs every frame, but initAnimator only does work while the animator or override
        // controller is null, so an Animator or controller that appears later gets wrapped on the
        // next frame.
        initAnimator();
        if (animator != null && animator.gameObject.activeSelf) {

            AnimatorStateInfo si = animator.GetCurrentAnimatorStateInfo(0);
            if (si.normalizedTime >= 1.0f && si.IsName(STATE_IDLE)) {
            }
        }
    }

    private void initAnimator() {
        // The guard makes the wrapping happen once. Without it, each call would wrap the already
        // wrapped controller again and subscribe the handlers another time.
        if (animator == null || animatorOverrideController == null) {
            animator = GetComponent<Animator>();
            if (animator != null && animator.runtimeAnimatorController != null) {
                if (LogUtils.EnableLog) {
                LogUtils.d(ModelId + " Init OverrideController");
                }
                // The override is built from the current controller and assigned back to the
                // animator, so indexer writes such as animatorOverrideController["list01"] = clip
                // change what the running animator plays.
                animatorOverrideController = new AnimatorOverrideController(animator.runtimeAnimatorController);
                animator.runtimeAnimatorController = animatorOverrideController;
                mListener = animator.GetBehaviour<AnimatorStateListener>();
                if (mListener != null) {
                    mListener.Enter += OnStateEnter;
                    mListener.Exit += OnStateExit;
                }
            }
        }
    }

    /// <summary>
    /// When ModelId equals TAG_MODEL_INSTANCE, each clip gets an OnAnimationStart event at time 0
    /// and an OnAnimationEnd event 0.1 s before its end, for example at 1.9 s for a 2 s clip. Unity
    /// calls these methods by name on the GameObject's components. Each clip is then indexed by
    /// name and by hash, and playList is replaced by the given list.
    /// </summary>
    public void AddAnimationClipData(List<AnimationClip> data) {
        if (LogUtils.EnableLog) {
        StringBuilder sb = new StringBuilder(20);
        sb.Append(ModelId + " AddAnimationClipData: count " + data.Count + " ");
        for (var i = 0; i < data.Count; i++) {
            sb.Append(data[i].name + " ");
        }
        LogUtils.d(sb.ToString());
        }

        if (data != null) {
            if (LogUtils.EnableLog) {
            LogUtils.d("AddAnimationClipData: " + data.Count);
            }
            foreach(AnimationClip clip in data) {
                if (UnityDirector.TAG_MODEL_INSTANCE.Equals(ModelId)) {
                    //Add Event
                    AnimationEvent ae = new AnimationEvent();
                    ae.time = 0.0f;
                    ae.functionName = "OnAnimationStart";
                    clip.AddEvent(ae); 

                    ae = new AnimationEvent();
                    ae.time = clip.length - 0.1f;
                    ae.functionName = "OnAnimationEnd";
                    clip.AddEvent(ae);
                }

                //Save Data
                mAnimationDic[clip.name] = clip;
                ClipInfo item = new ClipInfo();
                // The ClipInfo is stored before refreshClipInfo fills it. The dictionary holds the
                // same reference, so the stored entry ends up with the refreshed data.
                mClipInfoDic[clip.GetHashCode()] = item;
                item.refreshClipInfo(clip);
            }

            playList = data;
        }
    }

    /// <summary>
    /// Entering idle clears the parameters that the list methods set, so actionType is 0 and
    /// autoGoToIdle is false while idle plays.
    /// </summary>
    public void OnStateEnter(AnimatorStateInfo stateInfo) {
        mCurAnimationState = stateInfo;
        if (stateInfo.IsName(STATE_IDLE)) {
            if (LogUtils.EnableLog) {
            LogUtils.d("OnStateEnter: idle ");
            }
            animator.SetInteger(PARAM_ACTION_TYPE, 0);
            animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
        }

    }

    public void OnStateExit(AnimatorStateInfo stateInfo) {
        if (stateInfo.IsName(STATE_IDLE)) {
            
        }
        AnimatorClipInfo[] clipInfos = animator.GetCurrentAnimatorClipInfo(0);
        if (clipInfos != null && clipInfos.Length > 0) {
            if (LogUtils.EnableLog) {
            }
        }

    }

    public AndroidJavaProxy GetProxy() {
        return mProxy;
    }

    /// <summary>
    /// Returns false before Start has finished, and true when no clip has started yet. Otherwise it
    /// uses a substring test, so a clip named "idle01" counts as idle.
    /// </summary>
    public bool IsIdle() {
        if (!IsReady) {
            return false;
        }

        if (mCurrentClipInfo == null || String.IsNullOrEmpty(mCurrentClipInfo.AnimationName)) {
            return true;
        }

        return mCurrentClipInfo.AnimationName.Contains(STATE_IDLE);
    }

    //Params
    public const string PARAM_ACTION_TYPE = "actionType";
    public const string PARAM_AUTO_GO_TO_IDLE = "autoGoToIdle";

    /// <summary>
    /// Starts a 0.1 s fixed-time crossfade, then reads the clip and state info of layer 0 and
    /// returns seconds as clipLength times normalizedTime. For example, a 4 s clip at 0.5 gives 2
    /// s, and at 2.25 after looping it gives 9 s. It expects layer 0 to have at least one current
    /// clip. The override for stateName is assigned only when animationName resolves.
    /// </summary>
    public float CrossFadeToState(string stateName, string animationName = "") {
        // 播放动画
        animator.CrossFadeInFixedTime(stateName, 0.1f);
        AnimatorClipInfo[] clipinfo = animator.GetCurrentAnimatorClipInfo(0);
        float clipLength = clipinfo[0].clip.length;
        // 获取动画当前的播放进度
        float nomalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        if (LogUtils.EnableLog) {
        LogUtils.d("time " + clipLength + " " + nomalizedTime);
        }

        AnimationClip clip = GetAnimationClip(animationName);
        if (clip != null) {
            animatorOverrideController[stateName] = clip;
        }

        return clipLength * nomalizedTime;
    }

    /// <summary>
    /// Crossfades over 0.1 s and starts the target state reumseTime seconds in, so passing the
    /// value returned by CrossFadeToState restarts the state from that point.
    /// </summary>
    public void ResumeState(string stateName, float reumseTime = 0f, string animationName = "") {
        // 播放动画
        animator.CrossFadeInFixedTime(stateName, 0.1f, -1, reumseTime);

    }

    /// <summary>
    /// Returns a new empty ClipInfo rather than null when the clip is null or unknown.
    /// </summary>
    public ClipInfo GetClipInfo(AnimationClip ac) {
        var ci = new ClipInfo();
        if(ac == null || !mClipInfoDic.ContainsKey(ac.GetHashCode())) {
            return ci;
        }

        return mClipInfoDic[ac.GetHashCode()];
    }

    protected AnimationClip GetAnimationClip(string name) {
        if (mAnimationDic.ContainsKey(name)) {
            return mAnimationDic[name];
        }
        return null;
    }

    public AnimationClip AddAnimation(string clipName, bool isLoop) {
        return AddAnimationList(new string[]{clipName},isLoop);
    }

    public AnimationClip SetAnimation(string clipName, bool isLoop) {
        return SetAnimationList(new string[]{clipName},  isLoop);
    }

    /// <summary>
    /// The first pass only checks that at least one of the first 15 names resolves. The returned
    /// clip is the last name that resolves, and nothing is queued when none do. The return value is
    /// computed at once, while the slot work runs later on the main thread.
    /// </summary>
    public AnimationClip AddAnimationList(string[] animationList, bool isLastLoop) {
        if (LogUtils.EnableLog) {
        StringBuilder sb = new StringBuilder(20);
        sb.Append("AddAnimationList: count " + animationList.Length);
        for (var i = 0; i < animationList.Length; i++) {
            sb.Append(animationList[i] + " ");
        }
        sb.Append("isLastLoop " + isLastLoop);
        LogUtils.d(sb.ToString());
        }

        AnimationClip ac = null;
        int count = Math.Min(animationList.Length, listClipName.Length);
        for (int i = 0; i < count; i ++) {
            var nextAc = GetAnimationClip(animationList[i]);
            if (nextAc != null) {
                ac = nextAc;
            }
        }

        if (ac == null) {
            return null;
        }

        // Whether to append or start over is decided when the queued action runs, so a ResetToIdle
        // in between makes it start from list01.
        Loom.QueueOnMainThread(() =>  {
            if (isNeedContinue) {
                AddAnimationListContinue(animationList, isLastLoop);
            }
            else {
                AddAnimationListNormal(animationList, isLastLoop);
            }
        });
        return ac;
    }

    /// <summary>
    /// Always starts at list01, with no idle check. Name i goes to slot i, so an unknown name
    /// leaves that slot unchanged. For example, ["a","x","b"] with "x" unknown sets list01 = a and
    /// list03 = b, leaves list02 as it was, and sets actionType to 3.
    /// </summary>
    public AnimationClip SetAnimationList(string[] animationList, bool isLastLoop) {
        if (animationList == null) {
            if (LogUtils.EnableLog) {
            LogUtils.d("IsIdle is not idle");
            }
            return null;
        }

        if (LogUtils.EnableLog) {
        StringBuilder sb = new StringBuilder(20);
        sb.Append("SetAnimationList: count " + animationList.Length);
        for (var i = 0; i < animationList.Length; i++) {
            sb.Append(animationList[i] + " ");
        }
        sb.Append("isLastLoop " + isLastLoop);
        LogUtils.d(sb.ToString());
        }

        AnimationClip ac = null;
        int count = Math.Min(animationList.Length, listClipName.Length);
        for (int i = 0; i < count; i ++) {
            var nextAc = GetAnimationClip(animationList[i]);
            if (nextAc != null) {
                ac = nextAc;
            }
        }

        if (ac == null) {
            return null;
        }

        Loom.QueueOnMainThread(() =>  {
        int animNumber = 0;
        int itemCount = Math.Min(animationList.Length, listClipName.Length);
        for (int i = 0; i < itemCount; i ++) {
            var nextAc = GetAnimationClip(animationList[i]);
            if (nextAc != null) {
                animNumber++;
                if (LogUtils.EnableLog) {
                LogUtils.d(ModelId + " change From " + listClipName[i] + " to " + nextAc.name);
                }
                animatorOverrideController[listClipName[i]] = nextAc;
            }
        }

        // autoGoToIdle is the inverse of isLastLoop, and actionType carries the number of list
        // states, which is the capped name count.
        animator.SetBool(PARAM_AUTO_GO_TO_IDLE, !isLastLoop);
        animator.SetInteger(PARAM_ACTION_TYPE, itemCount);

        if (isLastLoop) {
            isNeedContinue = true;
            continueCount = itemCount;
        }
        if (LogUtils.EnableLog) {
        LogUtils.d("go to State: " + animNumber + " " + STATE_LIST_ITEMS[0]);
        }
        if (animNumber > 0) {
            // Restarts list01 from time 0, but only when at least one slot was assigned.
            animator.Play(STATE_LIST_ITEMS[0], 0, 0.0f);
        }
        });
        return ac;
    }

    /// <summary>
    /// Does nothing unless the model is ready and idle. Resolvable clips are packed into
    /// consecutive slots from list01, so ["a","x","b"] with "x" unknown gives list01 = a, list02 =
    /// b and actionType 2. It calls no Play and only changes slots and parameters.
    /// </summary>
    protected AnimationClip AddAnimationListNormal(string[] animationList, bool isLastLoop) {
        if (LogUtils.EnableLog) {
        LogUtils.d("animationList: " + animationList.Length);
        }

        AnimationClip ac = null;
        int itemCount = Math.Min(animationList.Length, listClipName.Length);
        for (int i = 0; i < itemCount; i ++) {
            var nextAc = GetAnimationClip(animationList[i]);
            if (nextAc != null) {
                ac = nextAc;
            }
        }

        if (ac == null) {
            return null;
        }
        if (!IsReady || !IsIdle() || animationList.Length == 0) {
            if (LogUtils.EnableLog) {
            LogUtils.d("Is not Ready");
            }
            return null;
        }

        int count = 0;
        for (int i = 0; i < itemCount; i ++) {
            var nextAc = GetAnimationClip(animationList[i]);
            if (nextAc != null) {
                if (LogUtils.EnableLog) {
                LogUtils.d("change From " + listClipName[count] + " to " + animationList[i]);
                }
                animatorOverrideController[listClipName[count]] = nextAc;
                count ++;
            }
        }

        animator.SetBool(PARAM_AUTO_GO_TO_IDLE, !isLastLoop);
        animator.SetInteger(PARAM_ACTION_TYPE, count);

        if (isLastLoop) {
            isNeedContinue = true;
            continueCount = count;
        }
        return ac;
    }

    /// <summary>
    /// Appends after the continueCount slots already used and does not check for idle. For example,
    /// with continueCount 2 and three known names, length is min(5, 15) = 5, so list03 to list05
    /// are filled and actionType becomes 5. A non-looping last clip clears the continue state.
    /// </summary>
    protected AnimationClip AddAnimationListContinue(string[] animationList, bool isLastLoop) {
        if (LogUtils.EnableLog) {
        LogUtils.d("animationList: " + animationList.Length);
        }

        AnimationClip ac = null;
        // The total stays capped at 15 slots. With continueCount 14 and three names, only the
        // first name is placed, in list15.
        int length = Math.Min(animationList.Length + continueCount, listClipName.Length);
        for (int i = continueCount; i < length; i ++) {
            var nextAc = GetAnimationClip(animationList[i - continueCount]);
            if (nextAc != null) {
                ac = nextAc;
            }
        }

        if (ac == null) {
            return null;
        }

        int count = continueCount;
        for (int i = continueCount; i < length; i ++) {
            var nextAc = GetAnimationClip(animationList[i - continueCount]);
            if (nextAc != null) {
                if (LogUtils.EnableLog) {
                LogUtils.d("change From " + listClipName[count] + " to " + nextAc.name);
                }
                animatorOverrideController[listClipName[count]] = nextAc;
                count ++;
            }
        }

        animator.SetBool(PARAM_AUTO_GO_TO_IDLE, !isLastLoop);
        animator.SetInteger(PARAM_ACTION_TYPE, count);


        if (isLastLoop) {
            isNeedContinue = true;
            continueCount = count;
        }
        else {
            isNeedContinue = false;
            continueCount = 0;
        }

        return ac;
    }



    #region AnimationEvent

    public ClipInfo GetCurrentClipInfo() {
        return mCurrentClipInfo;
    }

    /// <summary>
    /// Called by the time-0 event added in AddAnimationClipData. mCurrentClipInfo is refreshed
    /// before any listener is notified, so IsIdle and GetCurrentClipInfo already describe the new
    /// clip inside those callbacks.
    /// </summary>
    public void OnAnimationStart(AnimationEvent ae) {
        mCurrentClipInfo.refreshClipInfo(ae.animatorClipInfo.clip);

        mCurAnimation = ae.animatorClipInfo.clip;
        string acName = ae.animatorClipInfo.clip.name;
        if (LogUtils.EnableLog) {
        LogUtils.d(DateTime.Now.ToString("hh-mm-ss ") + " OnClipStart:" + ae.animatorClipInfo.clip.name);
        }
        if (mControllerManager != null) {
            mControllerManager.OnClipStart(ModelId, ae.animatorClipInfo.clip);
        }

        C2JavaBridge.GetInstance().OnClipStart(ModelId, ae.animatorClipInfo.clip);
    }

    /// <summary>
    /// Called by the event placed 0.1 s before the clip ends, and forwarded to the same two
    /// receivers as the start event.
    /// </summary>
    public void OnAnimationEnd(AnimationEvent ae) {
        if (LogUtils.EnableLog) {
        LogUtils.d(DateTime.Now.ToString("hh-mm-ss ") + " OnClipEnd:" + ae.animatorClipInfo.clip.name);
        }
        if (mControllerManager != null) {
            mControllerManager.OnClipEnd(ModelId, ae.animatorClipInfo.clip);
        }

        C2JavaBridge.GetInstance().OnClipEnd(ModelId, ae.animatorClipInfo.clip);
    }

    /// <summary>
    /// Handles clip events whose function name is OnAnimationEvent and passes their stringParameter
    /// on to both receivers.
    /// </summary>
    public void OnAnimationEvent(AnimationEvent ae) {
        if (LogUtils.EnableLog) {
        LogUtils.d(DateTime.Now.ToString("hh-mm-ss ") + "OnAnimationEvent:" + ae.animatorClipInfo.clip.name);
        }
        if (mControllerManager != null) {
            mControllerManager.OnClipEvent(ModelId, ae.animatorClipInfo.clip, ae.stringParameter);
        }

        C2JavaBridge.GetInstance().OnClipEvent(ModelId, ae.animatorClipInfo.clip, ae.stringParameter);
    }

    /// <summary>
    /// The continue state is cleared at once even when the animator reset is only queued, so a list
    /// queued after this call starts from list01.
    /// </summary>
    public void ResetToIdle() {
        if (UnityDirector.IsMainThread) {
            if (animator != null) {
                animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                animator.SetInteger(PARAM_ACTION_TYPE, 0);
                animator.Play(STATE_IDLE, 0, 0.0f);
            }

        }
        else {
            Loom.QueueOnMainThread(() =>  {
            if (animator != null) {
                animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                animator.SetInteger(PARAM_ACTION_TYPE, 0);
                animator.Play(STATE_IDLE, 0, 0.0f);
            }});
        }
        isNeedContinue = false;
        continueCount = 0;
    }

    /// <summary>
    /// Swaps the idle clip without restarting the state and returns null for an unknown name.
    /// </summary>
    public AnimationClip ChangeIdleAnimation(string name) {
        AnimationClip ac = GetAnimationClip(name);
        if (ac != null) {
            if (LogUtils.EnableLog) {
            LogUtils.d("ChangeIdleAnimation " + name);
            }
            if (UnityDirector.IsMainThread) {
                animatorOverrideController[idleClipName] = ac;

            }
            else {
                Loom.QueueOnMainThread(() =>  {
                animatorOverrideController[idleClipName] = ac;});
            }
        }
        return ac;
    }

    /// <summary>
    /// Unlike ChangeIdleAnimation, this also clears the parameters and restarts idle from time 0.
    /// It clears the continue state even when the name is unknown.
    /// </summary>
    public virtual AnimationClip SetIdleAnimation(string name) {
        AnimationClip ac = GetAnimationClip(name);
        if (ac != null) {
            if (LogUtils.EnableLog) {
            LogUtils.d("ChangeIdleAnimation " + name);
            }
            if (UnityDirector.IsMainThread) {
                animatorOverrideController[idleClipName] = ac;
                animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                animator.SetInteger(PARAM_ACTION_TYPE, 0);
                animator.Play(STATE_IDLE, 0, 0.0f);
            }
            else {
                Loom.QueueOnMainThread(() =>  {
                animatorOverrideController[idleClipName] = ac;
                animator.SetBool(PARAM_AUTO_GO_TO_IDLE, false);
                animator.SetInteger(PARAM_ACTION_TYPE, 0);
                animator.Play(STATE_IDLE, 0, 0.0f);});
            }
        }
        isNeedContinue = false;
        continueCount = 0;
        return ac;
    }

    public AnimationClip GetCurrent() {
        if (animator != null) {
            var infos = animator.GetCurrentAnimatorClipInfo(0);
            if (infos != null && infos.Length > 0) {
                return animator.GetCurrentAnimatorClipInfo(0)[0].clip;
            }
        }
    
        return null;
    }

    #endregion

    /// <summary>
    /// Stops at index 0 instead of wrapping. With three clips, index 0 stays 0. Each step plays one
    /// clip, not looping, through SetAnimation.
    /// </summary>
    public void prevAnimation() {
        if (animator != null) {
            if (playList != null && playList.Count > 0) {
                playIndex --;
                if (playIndex < 0) {
                    playIndex = 0;
                }
                playIndex = playIndex % playList.Count;
                SetAnimation(playList[playIndex].name , false);
            }
        }
    }

    /// <summary>
    /// Wraps to the start. With three clips, index 2 becomes 0.
    /// </summary>
    public void nextAnimation() {
        if (animator != null) {
            if (playList != null && playList.Count > 0) {
                playIndex ++;
                playIndex = playIndex % playList.Count;
                SetAnimation(playList[playIndex].name , false);
            }
        }
    }

    public void replayAnimation() {
        if (animator != null) {
            if (playList != null && playList.Count > 0) {
                SetAnimation(playList[playIndex].name , false);
            }
        }
    }

    private void makeAnimationLoop(AnimationClip ac, bool isLoop) {
         ac = new AnimationClip();
         ac.wrapMode = isLoop ? WrapMode.Loop : WrapMode.Default;

        Type type = ac.GetType();
     
        PropertyInfo[] propertyInfos;
        propertyInfos = type.GetProperties();

        PropertyInfo pinfo1 = (type.GetProperty("isLooping"));
        bool oldIsLoop = (bool)pinfo1.GetValue(ac, null);
        pinfo1.SetValue(ac, isLoop, null);
    }

    public long getCurrentTimeInMills() {
        long currentTicks = DateTime.UtcNow.Ticks;
        DateTime dtFrom = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Ticks are 100 ns, so dividing by 10000 gives milliseconds; DateTime.UtcNow is UTC, so
        // the result does not depend on the local zone.
        long currentMillis = (currentTicks - dtFrom.Ticks) / 10000;
        return currentMillis;
    }

    /// <summary>
    /// Counter for ChangeIdlePosition. Because it is incremented before the modulo, successive
    /// calls pick idle02, idle03, idle04 and then idle01.
    /// </summary>
    int i = 0;
    /// <summary>
    /// Returns early when IsIdle is true, so the idle clip is replaced and idle restarted only
    /// while a non-idle clip is current.
    /// </summary>
    public void ChangeIdlePosition() {
        if (IsIdle()) {
            if (LogUtils.EnableLog) {
            LogUtils.d("current is idle so not change");
            }
            return;
        }
        string name = "idle0" + ((++i) % 4 + 1);
        if (LogUtils.EnableLog) {
        LogUtils.d(name);
        }
        AnimationClip ac = GetAnimationClip(name);
        if (ac != null) {
            if (LogUtils.EnableLog) {
            LogUtils.d("replace state idle animation " + name);
            }
            animatorOverrideController[idleClipName] = ac;
            animator.Play(STATE_IDLE, 0, 0.0f);
        }
    }
}
