/*
 * Runs an item animation with spoken text. The message's actionNameList supplies a start clip, a
 * looping clip and an end clip, and the task speaks through m_player while the loop plays. Stop
 * adds the end clip before the base stop runs. Abandon sets the end clip directly after the base
 * abandon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemActionStateTask : SpeechActionTaskEx
{

    private const string TAG = "obralin Unity--->ItemActionStateTask ";
    private List<string> m_animList;
    private string endAnimationName = String.Empty;
    public ItemActionStateTask()
    {
        m_taskName = "ItemActionStateTask ";
        EventDispatcher.Instance.AddListener<bool>("On_app_pause", OnAppPause);
    }

    private void OnAppPause(bool flag)
    {
        LogUtils.d(TAG, "--OnAppPause--->" + flag);
        if (flag)
        {
            EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
            this.Stop(SpeechActionTask.ON_PAUSE);
        }
    }

    /// <summary>
    /// Empty, so the end of an animation never ends this task.
    /// </summary>
    protected override void OnAnimEnd(string clipName)
    {
    }

    public override void Start(SAMsg samMsg)
    {

        // Sets the start state itself; base.Start is not called.
        this.SetSATaskState(SATASK_STATE.SATASK_STATE_START);
        m_animList = samMsg.actionNameList;
        EventDispatcher.Instance.Dispatch("on_stop_mp3");

        // Clips play only when the list has three or more entries, the same check that Stop and
        // Abandon use for the end clip.
        if (m_model != null && m_animList.Count > 2)
        {
            m_model.SetAnimationList(new string[] { m_animList[0], m_animList[1] }, true);
        }

        if (m_player != null)
        {
            // Prepared TTS data is preferred; speechText is used only when tTSCommonData is null.
            if (samMsg.tTSCommonData != null)
            {
                m_player.Play(samMsg.tTSCommonData, false, null);
            }
            else
            {
                string speechData = samMsg.speechText;
                LogUtils.d(TAG, " play tts, speechText = " + speechData);
                m_player.Play(speechData, false, null);
            }         
        }
    }

    public override void Stop(string res)
    {
        // The end clip is added before base.Stop runs.
        if (m_model != null && m_animList.Count > 2)
        {
            LogUtils.d(TAG, "stop ItemActionStateTask--");
            endAnimationName = m_animList[2];
            m_model.AddAnimation(endAnimationName, false);
        }
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
        base.Stop(res);
    }

    public override void Abandon(string res)
    {
        base.Abandon(res);
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
        if (m_model != null)
        {
            m_model.ResetItemMeshScale();
            if (this.m_animList.Count > 2)
            {
                m_model.SetAnimation(m_animList[2],false);
            }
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
}
