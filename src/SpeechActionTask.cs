/*
 * Base task that plays a voice card on the MusicPanel's PlayPannel when paramsMap holds
 * VoiceCardInfo, and reports each state change to the manager through SetSATaskState. Start begins
 * playback and listens for play completion and record-button clicks. Pause and Resume pause the
 * panel or replay the card. OnPlayComplete either asks speech recognition for the next item in car
 * mode or stops the task. Stop reports the stop, clears paramsMap and removes both listeners;
 * Abandon does the same without changing the state.
 */
using jce;
using System;
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class SpeechActionTask : ISpeechActionTask
{

    private const string TAG = "obralin Unity--->SpeechActionTask ";

    //异常停止
    protected static string ON_EXIT = "on_exit";
    //异常暂停
    protected static string ON_PAUSE = "on_pause";
    //动画播放结束
    protected static string ON_ANIM_END = "on_anim_end";

    protected static string ON_PLAY_COMPLETE = "OnPlayComplete";

    /// <summary>
    /// Set by Pause from the panel's result, and by Resume when the panel now shows a different
    /// card; when true, Resume replays the card instead of continuing it.
    /// </summary>
    private bool m_NeedFreshPlay = false;

    public SpeechActionTask()
    {

    }


    public override void Pause(string res)
    {
        LogUtils.i(TAG, "SpeechActionTask Pause task--->" + GetTTSSpeechType());
        GameObject musicPanelObj = GameObject.FindGameObjectWithTag("MusicPanel");
        PlayPannel pPanel = musicPanelObj.GetComponent<PlayPannel>();
        m_NeedFreshPlay = pPanel.Pause();

        // There is no completion callback while paused; Resume adds it again.
        EventDispatcher.Instance.RemoveListener("on_all_audio_play_complete", OnPlayComplete);
        SetSATaskState(SATASK_STATE.SATASK_STATE_PAUSED);
    }

    public override void Resume(string res)
    {
        LogUtils.i(TAG, "SpeechActionTask Resume task--->" + GetTTSSpeechType());
        SetSATaskState(SATASK_STATE.SATASK_STATE_RESUME);

        if (paramsMap.ContainsKey("VoiceCardInfo"))
        {
            LogUtils.i(TAG, "SpeechActionTask Resume task--- VoiceCardInfo not null. m_NeedFreshPlay:" + m_NeedFreshPlay);
            GameObject musicPanelObj = GameObject.FindGameObjectWithTag("MusicPanel");
            PlayPannel pPanel = musicPanelObj.GetComponent<PlayPannel>();

            VoiceCardInfo vci = (VoiceCardInfo)paramsMap["VoiceCardInfo"];
            // Reference comparison: if another card was loaded on the panel since the pause, a
            // fresh play is forced.
            if((object)vci != pPanel.GetCurrentCardInfo())
            {
                LogUtils.i(TAG, "SpeechActionTask Resume task--- current VoiceCardInfo is not last play info change m_NeedFreshPlay to true");
                m_NeedFreshPlay = true;
            }

            EventDispatcher.Instance.AddListener("on_all_audio_play_complete", OnPlayComplete);
            if (m_NeedFreshPlay)
            {
                LogUtils.i(TAG, "SpeechActionTask Resume task--- VoiceCardInfo not null. vci.voiceUrlList.Count:" + vci.voiceUrlList.Count);
                // An empty URL list finishes at once through OnPlayComplete instead of playing.
                if(vci.voiceUrlList.Count == 0)
                {
                    OnPlayComplete();
                }
                else
                {
                    pPanel.SetUrlAndPlay(vci);
                }


            }
            else
            {
                LogUtils.i(TAG, "SpeechActionTask Resume task--- VoiceCardInfo not null. Resume..");
                pPanel.Resume();
            }
        }
        else
        {
            // A task without a voice card has nothing to resume and is stopped.
            this.Stop("task stop on resume..");
        }

    }

    public override void Start(SAMsg samMsg)
    {
        LogUtils.i(TAG, "SpeechActionTask Start task--->" + GetTTSSpeechType());
        SetSATaskState(SATASK_STATE.SATASK_STATE_START);
        if (paramsMap.ContainsKey("VoiceCardInfo"))
        {
            EventDispatcher.Instance.AddListener("on_all_audio_play_complete", OnPlayComplete);
            EventDispatcher.Instance.AddListener("on_click_record_btn", OnClickRecoredBtn);
            VoiceCardInfo vci = (VoiceCardInfo)paramsMap["VoiceCardInfo"];
            GameObject musicPanelObj = GameObject.FindGameObjectWithTag("MusicPanel");
            PlayPannel pPanel = musicPanelObj.GetComponent<PlayPannel>();
            pPanel.SetUrlAndPlay(vci);
        }
        
    }

    private void OnPlayComplete()
    {
        LogUtils.i(TAG, "SpeechActionTask---OnPlayComplete. IsCar:" + UniConfig.IsCar + ", global isCanNext:" + UniConfig.isCanNext + ". task isCanNext:" + CanNext);
      
        if (UniConfig.IsCar)
        {
            // In car mode, a task without an intent just returns and stays in its current state.
            if (!paramsMap.ContainsKey("intent"))
            {
                return;
            }
            string intent = (string)paramsMap["intent"];
            LogUtils.i(TAG, "SpeechActionTask---OnPlayComplete. current task intent:" + intent);
            // Both the global flag and the task's own next flag must be set; recognition then
            // starts with a fixed phrase instead of the task stopping.
            if (UniConfig.isCanNext && CanNext)
            {
                ASRVoiceBehaviour asrVoiceBehaviour = GameObject.FindWithTag("ASRManager").GetComponent<ASRVoiceBehaviour>();
                ASR.ASRManager asrManager = asrVoiceBehaviour.GetASRManager();
                asrManager.StartRecognize("下一个");
            }
            else
            {
                Stop(ON_PLAY_COMPLETE);
            }
        }
        else
        {
            Stop(ON_PLAY_COMPLETE);
        }      
    }

    private void OnClickRecoredBtn()
    {
        LogUtils.i(TAG, "SpeechActionTask OnClickRecoredBtn--");
        // Tasks that can't pause are abandoned on a record click.
        if(!CanPause)
        {
            Abandon("by click recored btn");
        }
        else if (paramsMap.ContainsKey("VoiceCardInfo") && this.GetSATaskState() == SATASK_STATE.SATASK_STATE_START 
            || this.GetSATaskState() == SATASK_STATE.SATASK_STATE_RUNNING)
        {
            // This branch is reached because && binds tighter than ||: a running task pauses even
            // without a voice card, while a started task needs one.
            LogUtils.i(TAG, "SpeechActionTask OnClickRecoredBtn-- Pause current task.");
            Pause("by click recored btn");
        }
    }

    public override void Stop(string res)
    {
        LogUtils.i(TAG, "SpeechActionTask Stop task--->"+ GetTTSSpeechType() + "---res-->"+res);
        // Setting the stop state first notifies the manager while paramsMap still holds its
        // entries.
        SetSATaskState(SATASK_STATE.SATASK_STATE_STOP);
        this.paramsMap.Clear();
        EventDispatcher.Instance.RemoveListener("on_all_audio_play_complete", OnPlayComplete);
        EventDispatcher.Instance.RemoveListener("on_click_record_btn", OnClickRecoredBtn);
    }

    
    public override void Abandon(string res)
    {
        LogUtils.i(TAG, "SpeechActionTaskAbandon task--->" + GetTTSSpeechType());
        // Sets no state, so unlike Stop the manager is not notified.
        this.paramsMap.Clear();
        EventDispatcher.Instance.RemoveListener("on_all_audio_play_complete", OnPlayComplete);
        EventDispatcher.Instance.RemoveListener("on_click_record_btn", OnClickRecoredBtn);
    }
}
