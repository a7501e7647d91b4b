/*
 * Speech-only sibling of SpeechActionTaskEx. The constructor looks up the Robot model and the
 * ModelInstance TTS player the same way but subscribes to no events. Start only speaks, preferring
 * structured TTS data over plain text. Stop halts the player; Abandon, Pause and Resume just
 * forward to the base class.
 */
using ModelAnimation;
using System.Collections.Generic;
using UnityEngine;
using Tts;
public class SpeechActionTaskExForMutiAction : SpeechActionTask
{
	private const string TAG = "abc Unity--->SpeechActionTaskExForMutiAction ";
	protected ModelAnimator m_model;
	protected TtsPlayer m_player;
	protected string m_taskName;
	private List<string> m_animList;

	public SpeechActionTaskExForMutiAction()
	{
		GameObject lvbu = GameObject.FindGameObjectWithTag("Robot");
		if (lvbu != null)
		{
			m_model = lvbu.GetComponent<ModelAnimator>();
		}
		else
		{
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
	}

	public override void Start(SAMsg samMsg)
	{
		base.Start(samMsg);
		// Start never animates, yet a missing model still ends it before any speech is played.
		if (null == m_model)
		{
			LogUtils.e(TAG+m_taskName, "robot gameobject is null");
			return;
		}

		if (m_player != null)
		{
			//播放语音，如果传过来的是tts结构体就用结构体播放，兼容以前说文本话术的广播语音
			if (samMsg.tTSCommonData != null)
			{
				m_player.Play(samMsg.tTSCommonData,false);
			}
			else
			{	
				// Reached whenever the TTS data is null, with no check on the text itself.
				string speechText = samMsg.speechText;

				LogUtils.d(TAG+m_taskName, " play tts, speechText = " + speechText);
				m_player.Play(speechText,false);
			}
		}
	}

	public override void Stop(string res)
	{
		base.Stop(res);

		LogUtils.d(TAG+m_taskName, " stop task---");

		if (m_player != null)
		{
			m_player.Stop();
		}
	}

	public override void Abandon(string res)
	{
		base.Abandon(res);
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
