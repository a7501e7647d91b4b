/*
 * Plays an idle-style looping animation on the Robot model and, on stop, finishes it with a
 * matching end clip. The constructor either skips all setup (notStart) or finds the ModelAnimator,
 * stores a preset clip and a random flag, clears the cached current animation and subscribes to
 * app pause. Start either resets to idle, replays the preset clip, or takes clips from the
 * message's actionNameList, after which m_curAnim holds the looping clip. Stop and Abandon derive
 * the end clip from m_curAnim, play it and clear m_curAnim. An app pause saves m_curAnim to the
 * cache before stopping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ModelAnimation;
using Manager.EventManager;
using XLua;

[LuaCallCSharp]
public class IdleActionTask : SpeechActionTask
{

    private const string TAG = "obralin Unity--->IdleActionTask ";
    /// <summary>
    /// The end clip chosen by Stop; OnAnimationUniEvent waits for this name before sending the
    /// model back to idle.
    /// </summary>
    private string endAnimationName = string.Empty;
    private float m_waitTime;
    private ModelAnimation.ModelAnimator m_model;
    private List<string> m_animList;
    /// <summary>
    /// Name of the current looping clip; Stop and Abandon take the text before "loop" in it and
    /// append "end" to form the end clip.
    /// </summary>
    private string m_curAnim;
    private bool m_randomFlag;
    private IEnumerator m_coroutine;
    public IdleActionTask(string curAnim = "", bool randomFlag = false, bool notStart = false)
    {
        // With notStart, m_model stays null and no pause listener is added, so Start, Stop and
        // Abandon do no model work.
        if (notStart)
        {
            LogUtils.e(TAG, "---notStart----");
            return;
        }

        GameObject robot = GameObject.FindGameObjectWithTag("Robot");
        if (robot != null)
        {
            m_model = robot.GetComponent<ModelAnimation.ModelAnimator>();
        }
        else
        {
            LogUtils.d(TAG, "robot gameobject is null, please check!!!");
        }

        m_curAnim = curAnim;
        m_randomFlag = randomFlag;
        LogUtils.d(TAG, "m_curAnim--->" + m_curAnim + ", m_randomFlag---->" + m_randomFlag);
        // Records an empty current animation, so the cache holds no clip until a pause saves one.
        AvatarInfoCacheUtils.GetInstance().SetCurrentAnimationState(new CurrentAnimationInfo()
        {
            animName = string.Empty,
            botId = UInfoUtils.GetBotId(),
            uId = UInfoUtils.GetUid()
        });
        EventDispatcher.Instance.AddListener<bool>("On_app_pause", OnAppPause);
    }

    private void OnAppPause(bool flag)
    {
        LogUtils.d(TAG, "--OnAppPause--->" + flag);
        if (flag)
        {
            LogUtils.d(TAG, "--save anim state to DB--" + m_curAnim);
            // Only a non-empty clip name overwrites the cached animation state.
            if (!string.IsNullOrEmpty(m_curAnim))
            {
                AvatarInfoCacheUtils.GetInstance().SetCurrentAnimationState(new CurrentAnimationInfo()
                {
                    animName = m_curAnim,
                    botId = UInfoUtils.GetBotId(),
                    uId = UInfoUtils.GetUid()
                });
            }
            EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
            this.Stop(SpeechActionTask.ON_PAUSE);
        }
    }

    IEnumerator Wait()
    {
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(0.2f);
        EventDispatcher.Instance.Dispatch("on_avatar_load_anim_finish");
    }

    public override void Start(SAMsg samMsg)
    {
        base.Start(samMsg);
        EventDispatcher.Instance.Dispatch("on_avatar_load_anim_finish");
        LogUtils.d(TAG, "start IdleActionTask----");
        if (m_model != null)
        {
            var animationName = samMsg.actionGroupName;
            if (string.Equals(animationName, UniConfig.IDLE))
            {
                m_model.ResetToIdle();
            }
            else
            {
                UniConfig.CanGoToLongIdle(false, "obralin Unity--->IdleActionTask stop");
                // A clip given to the constructor takes precedence over the message and loops
                // alone; the name and list checks below are skipped.
                if (!string.IsNullOrEmpty(m_curAnim))
                {
                    m_model.SetAnimationList(new string[] { m_curAnim }, true);
                    return;
                }
                if (string.IsNullOrEmpty(animationName))
                {
                    LogUtils.e(TAG, "animationName is null");
                    Loom.QueueOnMainThread(() =>
                    {
                        this.Stop("IdleActionTask-->animationName is null");
                    });
                    return;
                }

                m_animList = samMsg.actionNameList;
                if (m_animList == null)
                {
                    LogUtils.e(TAG, "actionNameList is null");
                    return;
                }
                // The list needs at least two entries; the second is the looping clip that Stop
                // later turns into an end clip.
                m_curAnim = m_animList[1];
                LogUtils.d(TAG, "anim ---> " + m_curAnim);
                if (m_randomFlag)
                {
                    m_model.SetAnimationList(new string[] { m_curAnim }, true);

                }
                else
                {
                    // Without the random flag, the first entry plays before the second, which then
                    // loops; with the flag, only the second loops.
                    m_model.SetAnimationList(new string[] { m_animList[0], m_animList[1] }, true);
                }
            }
        }
    }

    private void OnAnimationUniEvent(AnimationUniEvent unievent)
    {
        // An event of type 2 carrying the stored end clip name adds IDLE to the model, and the
        // handler then unsubscribes itself.
        if (unievent.type == 2 && endAnimationName.Equals(unievent.animationName))
        {
            LogUtils.d(TAG, "OnAnimationUniEvent End " + unievent.animationName);
            m_model.AddAnimation(UniConfig.IDLE, false);
            UniEventManager.Instance.RemoveListener<AnimationUniEvent>(OnAnimationUniEvent);
        }
    }

    public override void Stop(string res)
    {
        base.Stop(res);
        LogUtils.d(TAG, "--stop task----->" + m_curAnim);

        if (m_coroutine != null)
        {
            AssetItemCoroutineUtils.StopCoroutine(m_coroutine);
        }

        if (m_model != null && !string.IsNullOrEmpty(m_curAnim))
        {
            // Worked case: m_curAnim "waveloop" gives IndexOf 4, preAnim "wave" and the end clip
            // "waveend", which is passed to AddAnimation.
            int endposition = m_curAnim.IndexOf("loop");
            string preAnim = m_curAnim.Substring(0, endposition);
            endAnimationName = preAnim + "end";
            m_model.AddAnimation(endAnimationName, false);
            UniConfig.CanGoToLongIdle(true, "obralin Unity--->IdleActionTask stop");
        }
        // Clearing the name keeps a later Stop or Abandon from playing the end clip a second time.
        m_curAnim = string.Empty;
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
    }

    public override void Abandon(string res)
    {
        base.Abandon(res);
        LogUtils.d(TAG, "Abandon---IdleActionTask-m_curAnim->" + m_curAnim);
        if (m_model != null && !string.IsNullOrEmpty(m_curAnim))
        {
            int endposition = m_curAnim.IndexOf("loop", System.StringComparison.Ordinal);
            string preAnim = m_curAnim.Substring(0, endposition);
            LogUtils.d(TAG, "Abandon---IdleActionTask--lastAnim-->" + preAnim + "end");
            // Unlike Stop, this replaces the animation list with the end clip followed by IDLE
            // instead of adding one clip, and it leaves the long-idle block in place.
            m_model.SetAnimationList(new string[] { preAnim + "end", UniConfig.IDLE }, true);
        }
        m_curAnim = string.Empty;
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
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
