/*
 * Task that plays an animation group and speech together. The constructor gets the ModelAnimator
 * from the object tagged "Robot" and the TTS player from the one tagged "ModelInstance", then
 * subscribes OnAnimEnd to ON_ANIMATION_END. Start plays the message's action group on the model,
 * then speaks either its structured TTS data or its plain text. Stop halts the player, and Stop
 * and Abandon both unsubscribe.
 */
using ModelAnimation;
using UnityEngine;
using Tts;
public class SpeechActionTaskEx : SpeechActionTask
{
	private const string TAG = "abc Unity--->SpeechActionTaskEx ";
	protected ModelAnimator m_model;
	protected TtsPlayer m_player;
	protected string m_animGroupName;
	protected string m_taskName;

	public SpeechActionTaskEx()
	{
		GameObject lvbu = GameObject.FindGameObjectWithTag("Robot");
		if (lvbu != null)
		{
			m_model = lvbu.GetComponent<ModelAnimator>();
		}
		else
		{
			// m_taskName has not been set at this point, so the log tag is TAG alone.
			LogUtils.e(TAG+m_taskName,"robot gameobject is null, please check!!!");
		}

		GameObject _gameObject = GameObject.FindGameObjectWithTag("ModelInstance");
		if (null != _gameObject)
		{
			m_player  = _gameObject.GetComponent<TtsPlayerComponent>().getTtsPlayer();
		}
		else
		{
			LogUtils.e(TAG+m_taskName, "ModelInstance gameobject is null, please check!!!");
		}
			
		// The listener is added per instance and removed in Stop or Abandon; a task that is
		// constructed but never ended stays subscribed.
		EventDispatcher.Instance.AddListener<string>(CustomEvent.ON_ANIMATION_END, OnAnimEnd);
	}

	public override void Start(SAMsg samMsg)
	{
		base.Start(samMsg);
		if (null == m_model)
		{
			LogUtils.e(TAG+m_taskName, "robot gameobject is null");
			return;
		}

		if (m_model != null)
		{
			m_animGroupName = samMsg.actionGroupName;
			LogUtils.i(TAG+m_taskName," animationGroupName-->" + m_animGroupName);
			// An empty group name ends Start before the speech step, so such a message is neither
			// animated nor spoken.
			if (string.IsNullOrEmpty(m_animGroupName))
			{
				LogUtils.e(TAG+m_taskName,"animationGroupName is null");
				Loom.QueueOnMainThread(() =>
				{
					return;
				});
				return;
			}

			m_model.SetAnimation(m_animGroupName,false);
		}

		if (m_player != null)
		{
			//播放语音，如果传过来的是tts结构体就用结构体播放，兼容以前说文本话术的广播语音
			if (samMsg.tTSCommonData != null)
			{
				// Structured TTS data takes precedence; the text branch runs only when the data is
				// null and the text is non-empty, and otherwise nothing is spoken.
				m_player.Play(samMsg.tTSCommonData,false);
			}
			else if (samMsg.speechText != null && samMsg.speechText.Length > 0)
			{
				string speechText = samMsg.speechText;
				LogUtils.i(TAG+m_taskName, " play tts, speechText = " + speechText);
				
				m_player.Play(speechText,false);
			}
		}
	}

	public override void Stop(string res)
	{
		base.Stop(res);

		LogUtils.i(TAG+m_taskName, " stop task---");

		if (m_player != null)
		{
			m_player.Stop();
		}

		EventDispatcher.Instance.RemoveListener<string>(CustomEvent.ON_ANIMATION_END, OnAnimEnd);
	}

	public override void Abandon(string res)
	{
		base.Abandon(res);
		EventDispatcher.Instance.RemoveListener<string>(CustomEvent.ON_ANIMATION_END, OnAnimEnd);
	}

	/// <summary>
	/// Empty hook that receives the clip name of each ON_ANIMATION_END while the task is
	/// subscribed; subclasses override it to react to animation ends.
	/// </summary>
	protected virtual void OnAnimEnd(string clipName)
	{
	}
}
