/*
 * Talking animation that ends when speech ends. The constructor takes the Robot's ModelAnimator
 * and subscribes OnFinishTTSMp3 to both the mouth-shape mp3 completion and the cloud TTS
 * completion events. Either event queues Stop(ON_EXIT). Start plays the names from actionNameList.
 * Stop either queues the stored end animation or resets the model to idle, then unsubscribes,
 * except when the reason is ON_PLAY_COMPLETE.
 */
using ModelAnimation;
using System;
using System.Collections.Generic;
using UnityEngine;
using Manager.EventManager;

public class TalkActionTask : SpeechActionTask
{
	private const string TAG = "abc Unity--->TalkActionTask ";
	private ModelAnimator m_model;
	private string m_animName;
	private List<string> m_animList;
	private string endAnimationName = string.Empty;

	public TalkActionTask()
	{
		GameObject lvbu = GameObject.FindGameObjectWithTag("Robot");
		if (lvbu != null)
		{
			m_model = lvbu.GetComponent<ModelAnimator>();
		}
		else
		{
			LogUtils.d(TAG, "robot gameobject is null, please check!!!");
		}
		//口型播放动作
		EventDispatcher.Instance.AddListener(CustomEvent.ON_TTS_MP3_COMPLETE, OnFinishTTSMp3);
        //云端tts播放完成
        EventDispatcher.Instance.AddListener(CustomEvent.ON_TTS_COMPLETE, OnFinishTTSMp3);
	}

	private void OnFinishTTSMp3()
	{
		LogUtils.d(TAG, "---OnFinishTTSMp3--");
		// Stop runs from the main-thread queue instead of inside the event callback.
		Loom.QueueOnMainThread (() => {
			Stop(ON_EXIT);
		});
	}

	public override void Start(SAMsg samMsg)
	{
		base.Start(samMsg);
		if(m_model)
		{
			m_animList = samMsg.actionNameList;
			if (m_animList == null)
			{
				LogUtils.e(TAG, "actionNameList is null");
				return;
			}

			// For ["a","b","c"] it plays a and b as a list and keeps c as the end animation;
			// ["a","b"] leaves no end animation, and ["a"] plays a once.
			LogUtils.d(TAG, "-talk anim-->" + m_animList[0]);
			if (m_animList.Count > 1)
			{
				endAnimationName = m_animList.Count > 2 ? m_animList[2] : string.Empty;
				m_model.SetAnimationList(new string[]{m_animList[0],m_animList[1]},true);
			}
			else
			{
				m_model.SetAnimation(m_animList[0], false);
			}
		}
	}

	private void OnAnimationUniEvent(AnimationUniEvent unievent)
	{
		// Acts only on the end of the clip stored in endAnimationName, then returns the model to
		// idle and drops its listeners.
		if (unievent.type == AnimationUniEvent.ANIMATION_END && endAnimationName.Equals(unievent.animationName))
		{
			LogUtils.d(TAG, "OnAnimationUniEvent End " + unievent.animationName);
			m_model.SetIdleAnimation(UniConfig.IDLE);
			UniEventManager.Instance.RemoveListener<AnimationUniEvent>(OnAnimationUniEvent);
			EventDispatcher.Instance.RemoveListener(CustomEvent.ON_TTS_MP3_COMPLETE, OnFinishTTSMp3);
			EventDispatcher.Instance.RemoveListener(CustomEvent.ON_TTS_COMPLETE, OnFinishTTSMp3);
		}
	}

	public override void Stop(string res)
	{
		base.Stop(res);

		// A stop with ON_PLAY_COMPLETE returns here, leaving the model untouched and both TTS
		// listeners still subscribed.
		if (string.Equals(res, ON_PLAY_COMPLETE))
		{
			return;
		}

		if(m_model)
		{
			if (!string.IsNullOrEmpty(endAnimationName))
			{
				LogUtils.d(TAG, "endAnimationName-->" + endAnimationName);
				m_model.AddAnimation(endAnimationName, false);
			}
			else
			{
				LogUtils.d(TAG, "end 2222222");
				m_model.ResetItemMeshScale();
				m_model.ResetToIdle ();
				m_model.ResetBlendShape();
			}
		}

		EventDispatcher.Instance.RemoveListener(CustomEvent.ON_TTS_MP3_COMPLETE, OnFinishTTSMp3);

        //移除TTS的广播事件
        EventDispatcher.Instance.RemoveListener(CustomEvent.ON_TTS_COMPLETE, OnFinishTTSMp3);
    }

	public override void Abandon(String res)
	{
		base.Abandon(res);
		EventDispatcher.Instance.RemoveListener(CustomEvent.ON_TTS_MP3_COMPLETE, OnFinishTTSMp3);
		EventDispatcher.Instance.RemoveListener(CustomEvent.ON_TTS_COMPLETE, OnFinishTTSMp3);
	}

	public override void Pause(String res)
	{
		base.Pause(res);
	}

	public override void Resume(String res)
	{
		base.Resume(res);
	}
}
