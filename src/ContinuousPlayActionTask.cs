/*
 * Task for continuous playback intents that, on car builds, shows a Spine action effect and a
 * looping model animation while playing, and resets both when it is stopped, paused or abandoned.
 * Start and Resume call ShowEffect after the base call, and Stop, Pause and Abandon call
 * HideEffect after theirs.
 */
using System;
using Manager;
using UnityEngine;

public class ContinuousPlayActionTask : PlayContentActionTask
{
    private const string TAG = "wtk Unity--->PlayContentActionTask ";

	private readonly string m_intent;

	public ContinuousPlayActionTask(string intent)
    {
		m_taskName = "ContinuousPlayActionTask";
        m_intent = intent;
		// The four intents fm, music, joke and news make the task single-instance, and pausable
		// only on car builds; next is allowed for any intent on car builds.
		if (string.Equals(intent, "fm") || string.Equals (intent, "music") || string.Equals (intent, "joke") 
			|| string.Equals (intent, "news")) {
			if (UniConfig.IsCar) {
				CanPause = true;
			}
			IsSingleInstance = true;
		}
		
		if (UniConfig.IsCar) {
			CanNext = true;
		}
	}

	public override void Resume (string res)
	{
		// When playback was stopped by the user, a resume becomes a pause, which also hides the
		// effect.
		if (UniConfig.isStopByMySelf) {
			this.Pause ("pause because is stop by user");
			return;
		}
		base.Resume (res);
	    ShowEffect();
	}

	public override void Start (SAMsg samMsg)
	{
		base.Start (samMsg);
	    ShowEffect();
	}

	private void ShowEffect() {
	    if (!UniConfig.IsCar) {
	        return;
	    }
        
        // Assumes Camera.main exists and carries a SpineEffectManager; intents other than the four
        // listed show nothing.
        var effectManager = Camera.main.GetComponent<SpineEffectManager> ();
		if (string.Equals (m_intent, "news")) {
            if (m_model != null) {
                m_model.SetAnimation("basic_work01loop", true);
            }
			effectManager.ShowActionEffect ("xinwenlianbo");
		} else if (string.Equals (m_intent, "fm") ||
		           string.Equals (m_intent, "music") ||
		           string.Equals (m_intent, "joke")) {
		    if (m_model != null) {
                m_model.SetAnimation("basic_music02loop", true);
		    }
			effectManager.ShowActionEffect ("tingyinyue");
		}
	}

    private void HideEffect() {
	    if (!UniConfig.IsCar) {
	        return;
	    }

        // The model animation is reset only when the base class has set m_model.
        if (m_model != null) {
            m_model.ResetToIdle();
        }
        var effectManager = Camera.main.GetComponent<SpineEffectManager> ();
        effectManager.HideActionEffect ();
    }

	public override void Stop (string res)
	{
		base.Stop (res);
		HideEffect();
	}

	public override void Pause (string res)
	{
		base.Pause (res);
		HideEffect ();
	}

	public override void Abandon (string res)
	{
		base.Abandon (res);
		HideEffect();
	}
}
