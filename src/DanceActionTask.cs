/*
 * Plays one dance clip on the object tagged Robot as a speech-action task, and ends when that clip
 * finishes or the app pauses. The constructor finds the ModelAnimator and subscribes to the
 * animation-end and app-pause events. Start picks the clip name, silences other audio and starts
 * the dance, blocking the long idle. Stop and Abandon remove both subscriptions. Stop also passes
 * the state change to the base class, returns the model to idle and lets the long idle come back.
 */
using System;
using UnityEngine;

public class DanceActionTask : SpeechActionTask
{

    private const string TAG = "obralin Unity--->DanceActionTask ";
    /// <summary>
    /// Stays null when no Robot object exists at construction; Start and Stop then skip all model
    /// work.
    /// </summary>
    private ModelAnimation.ModelAnimator m_model;
    /// <summary>
    /// The clip being danced; OnAnimEnd compares each ended clip with it, so only this task's own
    /// clip ends the task.
    /// </summary>
    private string m_animName;
    public DanceActionTask()
    {
        GameObject robot = GameObject.FindGameObjectWithTag("Robot");
        if (robot != null)
        {
            m_model = robot.GetComponent<ModelAnimation.ModelAnimator>();
        }
        else
        {
            LogUtils.i(TAG, "robot gameobject is null, please check!!!");
        }

        EventDispatcher.Instance.AddListener<string>("on_animation_end", OnAnimEnd);
        EventDispatcher.Instance.AddListener<bool>("On_app_pause", OnAppPause);
    }

    private void OnAppPause(bool flag)
    {
        LogUtils.i(TAG, "--OnAppPause--->" + flag);
        if (flag)
        {
            EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
            this.Stop(SpeechActionTask.ON_PAUSE);
        }
    }

    private void OnAnimEnd(String clipName)
    {

        if (String.IsNullOrEmpty(m_animName))
        {
            LogUtils.i(TAG, "--m_animName is null-----Stop Dance------" + clipName);
        }

        if (!String.IsNullOrEmpty(m_animName) && m_animName.Equals(clipName))
        {
            LogUtils.i(TAG, "-------Stop Dance------" + clipName);
            this.Stop(SpeechActionTask.ON_ANIM_END);
        }

    }

    public override void Pause(string res)
    {
        base.Pause(res);
    }

    public override void Resume(string res)
    {
        base.Resume(res);
    }

    public override void Start(SAMsg samMsg)
    {

        // Removing the voice card keeps base.Start from starting card playback and from
        // subscribing to the play-complete and record-button events.
        if (paramsMap.ContainsKey("VoiceCardInfo"))
        {
            paramsMap.Remove("VoiceCardInfo");
        }
        base.Start(samMsg);

        if (m_model)
        {
            m_model.ResetItemMeshScale();
            m_animName = samMsg.actionGroupName;
            if (m_animName == null || m_animName.Length == 0)
            {
                if (UniConfig.IsCar)
                {
                    // In car mode with no clip given, dances rotate through the list: with three
                    // entries and LastDanceIndex 4, entry 4 % 3 = 1 plays and the index becomes 5.
                    m_animName = UniConfig.DANCE_ACTION_LIST[UniConfig.LastDanceIndex % UniConfig.DANCE_ACTION_LIST.Count];
                    UniConfig.LastDanceIndex++;
                }
            }

            LogUtils.i(TAG, "-dance animName-->" + this.m_animName);
            if (String.IsNullOrEmpty(m_animName))
            {
                LogUtils.e(TAG, "animationName is null");
                // The stop is queued through Loom rather than run inline, and the return also
                // skips the audio pause at the end of Start.
                Loom.QueueOnMainThread(() =>
                {
                    this.Stop("DanceActionTask-->animationName is null");
                });
                return;
            }

            EventDispatcher.Instance.Dispatch("on_stop_mp3");
            EventDispatcher.Instance.Dispatch("on_hide_shop", UniConfig.ITEM_TYPE.DANCE);
            m_model.SetAnimation(m_animName, false);
            UniConfig.CanGoToLongIdle(false, "obralin Unity--->DanceActionTask" + " start");
        }

        //暂停播放
        PelneTroBridge.GetInstance().PauseM4AAudio();
    }

    public override void Stop(string res)
    {
        // base.Stop runs first, so the manager is told of the stop and paramsMap is cleared before
        // the model is reset.
        base.Stop(res);
        if (m_model)
        {
            m_model.ResetItemMeshScale();
            m_model.ResetToIdle();
            m_model.ResetBlendShape();
        }
        UniConfig.CanGoToLongIdle(true, "obralin Unity--->DanceActionTask stop");
        EventDispatcher.Instance.RemoveListener<string>("on_animation_end", OnAnimEnd);
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
    }

    public override void Abandon(string res)
    {
        // Unlike Stop, this leaves the model's animation and the long-idle block as they are and
        // sets no task state.
        base.Abandon(res);
        EventDispatcher.Instance.RemoveListener<string>("on_animation_end", OnAnimEnd);
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
    }
} 
