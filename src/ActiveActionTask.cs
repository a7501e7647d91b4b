/*
 * Plays one named animation on the object tagged "Robot" as a speech-action task, hiding the scene
 * UI while it runs and restoring it when the task ends. The constructor subscribes to the
 * animation-end and exit-click events. Start takes the clip from the message. The matching
 * animation-end event, an exit click, or a missing model or clip name each lead to Stop, which
 * unsubscribes both handlers, shows the UI again and may show a guide or score prompt. Abandon
 * unsubscribes the same way but shows no prompt.
 */
using UnityEngine;
using ModelAnimation;

public class ActiveActionTask : SpeechActionTask
{

	private const string TAG = "wtk Unity--->ActiveActionTask ";
	private ModelAnimator m_model;
	private string m_animName;
	public ActiveActionTask(){
		// If no object carries the "Robot" tag, m_model stays null and Start falls straight
		// through to Stop.
		GameObject go = GameObject.FindGameObjectWithTag ("Robot");
		if (go != null) {
			m_model = go.GetComponent<ModelAnimator> ();
		} else {
			LogUtils.d (TAG, "robot gameobject is null, please check!!!");
		}
		// Listeners are added in the constructor, not in Start, so they are live from construction
		// until Stop or Abandon removes them.
		EventDispatcher.Instance.AddListener<string>("on_animation_end", this.OnAnimEnd);
		EventDispatcher.Instance.Dispatch ("on_hide_all_scene_ui", true);
		PelneTroBridge.GetInstance ().SetRightSwipe (false);
		EventDispatcher.Instance.AddListener ("on_click_exit", this.OnExit);
	}

	private void OnExit() {
		LogUtils.d (TAG, "OnClickExit on AcitveActionTask");
		Stop (ON_EXIT);
		EventDispatcher.Instance.RemoveListener<string>("on_animation_end", this.OnAnimEnd);
		EventDispatcher.Instance.RemoveListener ("on_click_exit", this.OnExit);
	}

	private void OnAnimEnd(string clipName) {
		// Only the end of the clip this task started stops it; other clips that end raise the same
		// event and are ignored.
		if (!string.IsNullOrEmpty (m_animName) && m_animName.Equals (clipName)) {
			Stop (string.Empty);
		}
	}
	
	public override void Start (SAMsg samMsg)
	{
		base.Start (samMsg);
		EventDispatcher.Instance.Dispatch ("on_avatar_load_anim_finish");
		if (m_model != null && !string.IsNullOrEmpty (samMsg.actionName)) {
			LogUtils.i (TAG, "----samMsg.actionName------" + samMsg.actionName);
			m_animName = samMsg.actionName;
            m_model.SetAnimation (m_animName, false);
		} else {
			Stop (string.Empty);
		}
		AvatarInfoCacheUtils.GetInstance ().SaveActiveBot (UInfoUtils.GetBotId ());
	}

	public override void Stop (string res)
	{
		base.Stop (res);
		EventDispatcher.Instance.RemoveListener<string>("on_animation_end", this.OnAnimEnd);
		LogUtils.d (TAG, "Stop and Show scene ui----");
		EventDispatcher.Instance.Dispatch ("on_hide_scene_ui", false);
		EventDispatcher.Instance.Dispatch("on_start_asr_for_ios");
		EventDispatcher.Instance.RemoveListener ("on_click_exit", this.OnExit);
		// A positive history score wins over a first score: when both are positive, only the guide
		// is shown.
		if (UniConfig.HistoryScore > 0) {
			EventDispatcher.Instance.Dispatch("on_guide", true);
		} else if (UniConfig.FirstScore > 0 ) {
			EventDispatcher.Instance.Dispatch("on_show_first_score_panel");
		}
	}

	/// <summary>
	/// Removes both the animation listener and the exit listener.
	/// </summary>
	public override void Abandon (string res)
	{
		base.Abandon (res);
		EventDispatcher.Instance.RemoveListener<string>("on_animation_end", this.OnAnimEnd);
		EventDispatcher.Instance.RemoveListener ("on_click_exit", this.OnExit);
		LogUtils.d (TAG, "Abandon and Show scene ui---");
		EventDispatcher.Instance.Dispatch ("on_hide_scene_ui", false);
	}

	public override void Pause (string res)
	{
		base.Pause (res);
	}

	public override void Resume (string res)
	{
		base.Resume (res);
	}
}
