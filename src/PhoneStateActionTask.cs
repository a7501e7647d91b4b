/*
 * Task for a phone-state animation whose Start does nothing. Stop only lifts the long-idle block
 * when a model exists and drops the animation-end listener, without calling base.Stop.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;
using ModelAnimation;

/// <summary>
///item task.
/// </summary>
public class PhoneStateActionTask : SpeechActionTaskEx
{

    private const string TAG = "obralin Unity--->PhoneStateActionTask ";
    private List<string> m_animList;
    public PhoneStateActionTask()
    {
        m_taskName = "PhoneStateActionTask";
    }

    protected override void OnAnimEnd(string clipName)
    {
    }

    public override void Start(SAMsg samMsg)
    {

    }

    public override void Stop(string res)
    {
        if (m_model != null)
        {
            UniConfig.CanGoToLongIdle(true, "obralin Unity--->PhoneStateActionTask stop");
        }
        EventDispatcher.Instance.RemoveListener<string>("on_animation_end", OnAnimEnd);
    }
}
