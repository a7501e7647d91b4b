/*
 * Drives a press-to-talk button. A click passes readiness, guide, shop, network and microphone
 * gates, then submits a speech action task to SpeechActionTaskManager, starts recognition through
 * the ASRManager on the "AsrManager" object and shows the tagged VoiceEffect overlay. Results,
 * timeouts, failures and stops arrive as EventDispatcher events. Each ending handler clears
 * mIsRecording, stops and drops the current task and fades the overlay, sometimes after a
 * coroutine delay, setting the animator's Fade parameter to 2. Listeners live between OnEnable and
 * OnDisable, and the component registers as a key event processor so a key event interrupts
 * recognition.
 */
using ASR;
using DG.Tweening;
using UnityEngine;
using System.Collections;

/// <summary>
/// 录音按键脚本
/// </summary>
public class RecordBtn : MonoBehaviour, IKeventProcessor
{
    private const string TAG = "xmq--unity--RecordBtn ";
    /// <summary>
    /// Task submitted by the latest click. The finish, timeout, failure, interrupt, pause and focus
    /// handlers stop it and set it to null, so a non-null value means a recording session still
    /// owns it.
    /// </summary>
    private SpeechActionTask mCurSpeechActionTask = null;

    /// <summary>
    /// Blocks a second recognition while one runs. It is set only in OnClickRecordBtn and cleared
    /// by every handler that ends a session.
    /// </summary>
    private bool mIsRecording = false;

    private Animator m_animator;
    /// <summary>
    /// Hashed id of the animator's "Fade" integer. The code sets it to 1 when recording starts and
    /// to 2 whenever the overlay is dismissed.
    /// </summary>
    private int m_animFade;
    /// <summary>
    /// Mirrors the on_guide and on_shop_show events. While either flag is true a click changes no
    /// recording state.
    /// </summary>
    bool m_isGuideShow = false;
    bool m_isShopShow = false;
    /// <summary>
    /// 初始化成功
    /// </summary>
    bool m_initFinish = false;

    //主人想问多一个问题
    private int m_wantAskMore;

    private void Awake()
    {
        // Caches the animator and the parameter hash before any handler can run. The key listener
        // is passed as a WeakReference, so the scene manager's hold on this component does not
        // keep it alive.
        m_animator = GetComponent<Animator>();
        m_animFade = Animator.StringToHash("Fade");
        UASceneManager.self.AddKeyEventListener(new System.WeakReference(this));
    }

    // Use this for initialization  
    void Start()
    {

        // Marks the button ready. OnApplicationPause clears this flag, and only
        // OnUpdateAccountInfo sets it again, so clicks in between are ignored.
        m_initFinish = true;
    }

    void OnEnable()
    {
        InitEvent();
    }

    void OnDisable()
    {
        RemoveEvent();
    }

    private void InitEvent()
    {
        // on_asr_success carries the request id, finish flag, recognized text and ask-more flag,
        // in that order, matching OnASRSuccess.
        EventDispatcher.Instance.AddListener<string,bool,string,int>("on_asr_success", OnASRSuccess);
        EventDispatcher.Instance.AddListener("on_asr_stop_record", OnASRStop);
        EventDispatcher.Instance.AddListener<bool>("on_asr_finish", OnASRFinish);
        EventDispatcher.Instance.AddListener("on_asr_total_timeout", OnASRTotalTimeOut);
        EventDispatcher.Instance.AddListener("on_asr_silent_timeout", OnASRSilentTimeOut);
        EventDispatcher.Instance.AddListener<string, int>("on_asr_fail", OnASRFail);

        EventDispatcher.Instance.AddListener("on_click_stop_record", OnClickStopRecord);

        //首次引导中
        EventDispatcher.Instance.AddListener<bool>("on_guide", OnShowGuide);

        //商城展示
        EventDispatcher.Instance.AddListener<bool>("on_shop_show", OnShopShow);

        EventDispatcher.Instance.AddListener("on_update_account_info", OnUpdateAccountInfo);
    }

    /// <summary>
    /// Mirrors InitEvent event by event with the same generic signatures. It is called from both
    /// OnDisable and OnDestroy.
    /// </summary>
    private void RemoveEvent()
    {
        EventDispatcher.Instance.RemoveListener<string, bool, string, int>("on_asr_success", OnASRSuccess);
        EventDispatcher.Instance.RemoveListener("on_asr_stop_record", OnASRStop);
        EventDispatcher.Instance.RemoveListener<bool>("on_asr_finish", OnASRFinish);
        EventDispatcher.Instance.RemoveListener("on_asr_total_timeout", OnASRTotalTimeOut);
        EventDispatcher.Instance.RemoveListener("on_asr_silent_timeout", OnASRSilentTimeOut);
        EventDispatcher.Instance.RemoveListener<string, int>("on_asr_fail", OnASRFail);

        EventDispatcher.Instance.RemoveListener("on_click_stop_record", OnClickStopRecord);

        EventDispatcher.Instance.RemoveListener<bool>("on_guide", OnShowGuide);

        //商城展示
        EventDispatcher.Instance.RemoveListener<bool>("on_shop_show", OnShopShow);
        EventDispatcher.Instance.RemoveListener("on_update_account_info", OnUpdateAccountInfo);
    }

    private void OnUpdateAccountInfo()
    {
        // Re-enables clicks after a pause has cleared m_initFinish.
        m_initFinish = true;
    }

    private void OnShowGuide(bool flag)
    {
        m_isGuideShow = flag;
    }

    private void OnShopShow(bool isShopShow)
    {
        LogUtils.d(TAG, "OnShopShow isShopShow = " + isShopShow);
        m_isShopShow = isShopShow;
    }

    /// <summary>
    /// The on-screen stop reports press_to_cancel, then interrupts with forceSend left true.
    /// ForceSendEnd is therefore called if a task is current and a recognizer is found.
    /// </summary>
    void OnClickStopRecord() {
        LogUtils.d(TAG, "========OnClickStopRecord===========");
        BeconReport("press_to_cancel");
        InterruptASR();
    }

    private void OnASRFinish(bool isSuccess)
    {
        // m_wantAskMore keeps the value from the last OnASRSuccess and is not reset here. It stays
        // in force until another success event changes it.
        mIsRecording = false;

        LogUtils.d(TAG, "------OnASRFinish--------" +isSuccess);
        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("OnASRFinish");
            mCurSpeechActionTask = null;
        }

        // 主人想要多问一个问题
        if (m_wantAskMore == 1)
        {
            LogUtils.d(TAG, "simluate to click the record btn....");
            // Re-runs the full click path, so all of its gates still apply to this automatic
            // second question.
            OnClickRecordBtn();
        }
    }

    private void OnASRTotalTimeOut()
    {
        mIsRecording = false;
        LogUtils.d(TAG, "------OnASRTotalTimeOut--------");
        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("OnASRTotalTimeOut");
            mCurSpeechActionTask = null;
        }
        // No sound or touch change here. OnASRTimeOut waits three seconds before fading the
        // overlay.
        StartCoroutine(OnASRTimeOut());
    }

    private void OnASRSilentTimeOut()
    {
        // Unlike the total timeout, a silent timeout allows the long idle state. It also
        // dispatches on_hide_touch false, matching the true sent at record start, and plays the
        // timeout clip before the same delayed fade.
        UniConfig.CanGoToLongIdle(true,"xmq--unity--RecordBtn OnASRSilentTimeOut");
        mIsRecording = false;
        LogUtils.d(TAG, "------OnASRSilentTimeOut--------");
        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("OnASRSilentTimeOut");
            mCurSpeechActionTask = null;
        }
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch",false);
        // For a bot id of 7, not one of the two listed, the clip is "Audio/7/" followed by
        // UniConfig.ASR_TIME_OUT_MP3. For NVPU_DAJI or TAIKONG_DAJI the bot segment is empty, so
        // the clip sits directly under "Audio/".
        Singleton<LocalAudioPlayer>.Instance.Play("Audio/" + GetBotAudioPath() + UniConfig.ASR_TIME_OUT_MP3, null);
        StartCoroutine(OnASRTimeOut());
    }

    string GetBotAudioPath()
    {
        string localPath;
        // Returns a folder prefix ending in "/" for most bots, or an empty string for the two
        // listed bot ids.
        UInfo uiInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
        int botId = uiInfo.GetBotId();
        if (botId == UniConfig.NVPU_DAJI || botId == UniConfig.TAIKONG_DAJI)
        {
            localPath = string.Empty;
        }
        else
        {
            localPath = botId + "/";
        }
        return localPath;
    }

    private void OnASRFail(string requestId,int errorCode)
    {
        mIsRecording = false;
        LogUtils.d(TAG, "------OnASRFail--------" + "requestId-->"+requestId+", errorCode-->" + errorCode);
        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("OnASRFail");
            mCurSpeechActionTask = null;
        }

        // Unlike the timeouts, a failure fades at once with no delay. Fade is set to 2 even when
        // no VoiceEffect object exists.
        GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
        if (voiceGo)
        {
            VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
            voiceEffect.FadeOut();
        }
        m_animator.SetInteger(m_animFade, 2);
        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch",false);
    }

    /// <summary>
    /// Only clears the flag and cancels pending coroutines such as a delayed fade. It leaves
    /// mCurSpeechActionTask in place for a later finish or interrupt to stop.
    /// </summary>
    private void OnASRStop()
    {
        LogUtils.d(TAG, "------OnASRStopRecord--------");
        mIsRecording = false;
        StopAllCoroutines();
    }

    IEnumerator OnASRTimeOut()
    {
        // Callers already stop and clear the task, so this check usually finds null.
        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("OnASRTimeOut");
            mCurSpeechActionTask = null;
        }

        // StopAllCoroutines from a new click, OnASRStop or a success event cancels this fade while
        // it is still waiting.
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(3f);
        GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
        // After the wait, the fade and Fade = 2 happen only if the overlay still exists.
        if (voiceGo)
        {
            VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
            voiceEffect.FadeOut();
            m_animator.SetInteger(m_animFade, 2);
        }
    }

    /// <summary>
    /// Handles both partial and final results, creating the overlay if it is absent. A partial
    /// result (isFinish false) just updates the displayed text. A final result ends the session and
    /// fades after 0.7 s through WaitTime.
    /// </summary>
    private void OnASRSuccess(string requestId,bool isFinish, string asrText,int wantAskMore)
    {
        // Stored for OnASRFinish, where a value of 1 starts another recording.
        m_wantAskMore = wantAskMore;
        LogUtils.d(TAG, "OnASRSuccess--effect---" + asrText + ", isFinish--->" + isFinish + ", m_wantAskMore-->" + m_wantAskMore);
        GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
        if (voiceGo == null)
        {
            voiceGo = InitVoiceEffect();
        }
        VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
        if (isFinish)
        {
            mIsRecording = false;

            if (!string.IsNullOrEmpty(asrText))
            {
                // The circle is shown only for non-empty final text. An empty final result goes
                // straight to the fade.
                voiceEffect.ShowCircle();
            }
            // Cancels any earlier timeout fade so it does not run alongside the WaitTime started
            // below.
            StopAllCoroutines();

            if (mCurSpeechActionTask != null)
            {
                mCurSpeechActionTask.Stop("OnASRSuccess isFinish");
                mCurSpeechActionTask = null;
            }
            StartCoroutine(WaitTime(voiceEffect));
        }
        else
        {
            StopAllCoroutines();
            voiceEffect.ShowText(asrText);
        }
    }

    IEnumerator WaitTime(VoiceEffect voiceEffect)
    {
        // Short delay so the final result stays visible before the overlay fades and Fade goes to
        // 2.
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.7f);

        voiceEffect.FadeOut();
        m_animator.SetInteger(m_animFade, 2);
    }

    private GameObject InitVoiceEffect()
    {
        LogUtils.d(TAG, "====InitVoiceEffect=====");
        // The loaded object is parented under the object named "Canvas", reset, and anchored 80
        // units below centre. Later lookups find it through the VoiceEffect tag.
        GameObject prefab = (GameObject)ResourceUtils.loadResouceLocal("VoiceEffect", string.Empty, "GameObject");
        GameObject goUIRoot = GameObject.Find("Canvas");
        prefab.transform.SetParent(goUIRoot.transform);

		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localRotation = Quaternion.identity;
		prefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80f);
        return prefab;
    }

    /// <summary>
    /// 点击录制按钮
    /// </summary>
    public void OnClickRecordBtn()
    {
        // Gates run in order: readiness, guide, shop, network, microphone permission, then the
        // already-recording check. avatar_rollback and on_reset_shop_tab are dispatched between
        // gates, so they fire even when a later gate returns.
        if (!m_initFinish)
        {
            LogUtils.d(TAG, "it is requesting mesg...");
            return; 
        }

        LogUtils.d(TAG, "=====OnClickRecordBtn====");
        //回滚头像操作
        EventDispatcher.Instance.Dispatch("avatar_rollback");

        if (m_isGuideShow)
        {
            // During the first-run guide a click only dispatches on_guide_first.
            EventDispatcher.Instance.Dispatch("on_guide_first");
            return;
        }
        //商城展示，屏蔽录制
        if (m_isShopShow)
        {
            LogUtils.d(TAG, "is shopShowing... return");
            return;
        }

        EventDispatcher.Instance.Dispatch<UniConfig.ITEM_TYPE>("on_reset_shop_tab", UniConfig.ITEM_TYPE.GIFT);

        if (!UniNetWork.NetworkUtils.IsNetworkReachable())
        {
            PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
            LogUtils.e(TAG, "cannot use record btn while in offline mode");
            return;
        }

        bool flag = PelneTroBridge.GetInstance().HasAudioAuthorize();
        LogUtils.d(TAG, "has microphone permission-->" + flag);
        if (!PelneTroBridge.GetInstance().HasAudioAuthorize())
        {
            LogUtils.d(TAG, "HasAudioAuthorize-->false");
            PelneTroBridge.GetInstance().showToastLong(UniConfig.MIC_ERROR);
            return;
        }

        if (mIsRecording)
        {
            LogUtils.d(TAG, "It is recording......");
            return;
        }

        // Every gate has passed from here. The record animation is shown, the press is reported,
        // and the session state changes.
        EventDispatcher.Instance.Dispatch<bool>("on_record_anim_show", true);

        BeconReport("press_to_talk");

        // Cancels a pending fade from the previous session so it cannot hide the overlay about to
        // be shown.
        StopAllCoroutines();
        mIsRecording = true;

        m_animator.SetInteger(m_animFade, 1);

        ModelAnimation.ModelAnimator robotAnimator;
        GameObject robotGo = GameObject.FindGameObjectWithTag("Robot");
        if(robotGo != null)
        {
            robotAnimator = robotGo.GetComponent<ModelAnimation.ModelAnimator>();
            robotAnimator.ResetToIdle();
        }
        else
        {
            LogUtils.d(TAG, "robot gameobject is null, please check!!!");
        }

        // Stops a task left over from an earlier click before a new one replaces it.
        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("OnClickRecordButton");
            mCurSpeechActionTask = null;
        }
        
        // For current task types 6, 12, 11 or 4, the manager's current task is stopped and a plain
        // SpeechActionTask is submitted. For any other type, a PhoneStateActionTask carrying an
        // SACondition is submitted instead. Both use PHONE_STATE.
        int type = SpeechActionTaskManager.GetInstance().GetCurTaskType();
        if (type == 6
            || type == 12
            || type == 11
            || type == 4
        )
        {
            SpeechActionTask task = SpeechActionTaskManager.GetInstance().GetCurTask();
            if (task != null)
            {
                LogUtils.d(TAG, "long idle task is running, going to stop it ");
                task.Stop(string.Empty);
            }

            mCurSpeechActionTask = new SpeechActionTask();
            mCurSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.PHONE_STATE);
            SpeechActionTaskManager.GetInstance().SubmitTask(mCurSpeechActionTask);
        }
        else
        {
            mCurSpeechActionTask = new PhoneStateActionTask();
            mCurSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.PHONE_STATE);
            SACondition condition = new SACondition();

            condition.condMap.Add(1, 3);
            condition.condMap.Add(2, 3);
            condition.condMap.Add(4, 3);
            condition.condMap.Add(5, 0);
            condition.condMap.Add(6, 0);
            mCurSpeechActionTask.saCondtion = condition;

            SpeechActionTaskManager.GetInstance().SubmitTask(mCurSpeechActionTask);
        }

        // Recognition starts through the ASRManager held by the ASRVoiceBehaviour on the object
        // named "AsrManager". The task above is submitted before this lookup.
        GameObject asmGo = GameObject.Find("AsrManager");
        if (asmGo == null)
        {
            LogUtils.e(TAG, "=======asrGo is null======");
            return;
        }
        ASRVoiceBehaviour asrBehaviour = asmGo.GetComponent<ASRVoiceBehaviour>();
        ASRManager asr = asrBehaviour.GetASRManager();
        asr.StartAsr();

        // The overlay appears after StartAsr, then on_hide_touch true is sent. The failure and
        // silent-timeout handlers send the matching false.
        GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
        if (voiceGo == null)
        {
            voiceGo = InitVoiceEffect();
        }
        VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
        voiceEffect.Show();

        EventDispatcher.Instance.Dispatch<bool>("on_hide_touch", true);
    }

    /// <summary>
    /// With hasFocus true, the task is stopped, an active overlay is hidden and the recording flag
    /// is cleared. With hasFocus false, recognition is interrupted with forceSend false, so
    /// ForceSendEnd is not called.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        LogUtils.d(TAG,"hasFocus---->"+hasFocus);
        if (hasFocus)
        {
            LogUtils.d(TAG,"Application is outof focus ");
            if (mCurSpeechActionTask != null)
            {
                mCurSpeechActionTask.Stop("OnApplicationFocus is outof focus");
                mCurSpeechActionTask = null;
            }
            GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
            if (voiceGo && isGoActive(voiceGo))
            {
                VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
                voiceEffect.HideAll();
            }
            mIsRecording = false;
        }
        else
        {
            InterruptASR(false);
            LogUtils.d(TAG,"Application is on focus");
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // On pause, clicks are blocked until on_update_account_info arrives. The task, overlay,
        // recognizer, Fade parameter and coroutines are all reset. On resume only the guide flag
        // is cleared.
        if (pauseStatus)
        {
            m_initFinish = false;

            if (mCurSpeechActionTask != null)
            {
                mCurSpeechActionTask.Stop("OnApplicationPause");
                mCurSpeechActionTask = null;
            }
            GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
            if (voiceGo && isGoActive(voiceGo))
            {
                VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
                voiceEffect.HideAll();
            }
            mIsRecording = false;

            GameObject asmGo = GameObject.Find("AsrManager");
            ASRManager asr = asmGo.GetComponent<ASRVoiceBehaviour>().GetASRManager();
            if(asr != null)
            {
                asr.StopAll(false);
            }
            m_animator.SetInteger(m_animFade, 2);

            StopAllCoroutines();
        }
        else
        {
            m_isGuideShow = false;
        }
        
    }

    /// <summary>
    /// Stops all recognition and tears down the UI. ForceSendEnd is called only when forceSend is
    /// true, a task is current and a recognizer was found. The return value is true only when a
    /// task was current, and OnKeyEvent passes it back to the key event source.
    /// </summary>
    public bool InterruptASR(bool forceSend = true)
    {
        LogUtils.d(TAG, "yph debug unity InterruptASR");
        GameObject voiceGo = GameObject.FindWithTag("VoiceEffect");
        GameObject asmGo = GameObject.Find("AsrManager");
        ASRVoiceBehaviour asrBehaviour = null; 
        if (asmGo != null)
        {
            asrBehaviour = asmGo.GetComponent<ASRVoiceBehaviour>();
        }
        ASRManager asr = null;
        if(asrBehaviour!=null)
        {
            asr = asrBehaviour.GetASRManager();
            if (asr != null)
            {
                asr.StopAll(false);
            }    
        }

        if (forceSend && mCurSpeechActionTask != null && asr!=null)
        {
            asr.ForceSendEnd();
        }

        // The animator and coroutine reset run even when no recognizer or task exists, so repeated
        // interrupts are harmless.
        m_animator.SetInteger(m_animFade, 2);

        StopAllCoroutines();
        mIsRecording = false;
        if (voiceGo && isGoActive(voiceGo))
        {
            VoiceEffect voiceEffect = voiceGo.GetComponent<VoiceEffect>();
            voiceEffect.HideAll();
        }

        if (mCurSpeechActionTask != null)
        {
            mCurSpeechActionTask.Stop("Interrupted !");
            mCurSpeechActionTask = null;
            LogUtils.d(TAG, "yph debug unity InterruptASR true");
            return true;
        }

        LogUtils.d(TAG, "yph debug unity InterruptASR false");
        return false;
    }

    public bool OnKeyEvent()
    {
        // Uses forceSend true, unlike the focus, pause and destroy paths.
        return InterruptASR();
    }

    private bool isGoActive(GameObject g)
    {
        // Overlay hides are applied only when the object is active in the hierarchy.
        return (g.activeInHierarchy && g.activeSelf);
    }

    private void BeconReport(string eventId)
    {
        // Reports the event id with PAGE_CHARACTER and the current source page. Used for
        // press_to_talk and press_to_cancel.
        string sourcePage =UniConfig.GetBeconSourcePage();
        PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER, sourcePage, "", eventId, null);
    }

    void OnDestroy() {
        // Listeners are removed again even though OnDisable also removes them. The interrupt
        // passes false so no ForceSendEnd is sent during teardown.
        RemoveEvent();
        InterruptASR(false);
    }
}
