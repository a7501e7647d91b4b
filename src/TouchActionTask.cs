/*
 * Plays an action and speech for a touch event and is callable from Lua through XLua. Start resets
 * the item mesh scale and resolves the action through the current avatar's action table. It plays
 * that animation, pauses M4A audio and dispatches ON_STOP_MP3, then speaks the message unless the
 * animation has its own audio. The task stops itself with ON_ANIM_END when its animation ends, or
 * with ON_PAUSE when the app pauses. Pause and Resume forward to the TTS player, and Stop halts it
 * and drops both listeners.
 */
using System;
using ModelAnimation;
using UnityEngine;
using Tts;
using Manager.TouchManager;
using Manager.EventManager;
using XLua;

[LuaCallCSharp]
public class TouchActionTask : SpeechActionTask
{
	private const string TAG = "abc Unity--->TouchActionTask ";
	private TtsPlayer mPlayer;
	private ModelAnimator mModel;
	int touchCount;
	TouchBodyEvent touchEvent;
	
	// 通过动画结束标记任务完成，所以这里要记录一下当前动画名
	string animationName = string.Empty;

	public TouchActionTask(int touchCount, TouchBodyEvent unievent)
	{
		GameObject _gameObject = GameObject.FindGameObjectWithTag("ModelInstance");
		if (null != _gameObject)	
		{
			mPlayer  = _gameObject.GetComponent<TtsPlayerComponent>().getTtsPlayer();
		}
		
		GameObject _robotGameObject = GameObject.FindGameObjectWithTag("Robot");
		if (null != _robotGameObject)
		{
			mModel  = _robotGameObject.GetComponent<ModelAnimator>();
		}
		else
		{
			LogUtils.d(TAG+"lvbu gameobject is null, please check the TAG!!");
		}
		
		this.touchCount = touchCount;
		this.touchEvent = unievent;

		// The task ends when its own animation reaches ANIMATION_END, or when the app is paused.
		UniEventManager.Instance.AddListener<AnimationUniEvent>(OnAnimationUniEvent);
		//前后摄像切换、退到后台，要暂停当前任务，清除触摸脸
		EventDispatcher.Instance.AddListener<bool>(UniEvent.On_APP_PAUSE, OnAppPause);
	}

	private void OnAppPause (bool flag)
	{
		LogUtils.d(TAG, "--OnAppPause--->" + flag);

		// Only a true flag ends the task; its own listener is removed first, and Stop removes it
		// again.
		if (flag)
		{
			//移除相机切换的广播事件
			EventDispatcher.Instance.RemoveListener<bool>(UniEvent.On_APP_PAUSE, OnAppPause);
			Stop(ON_PAUSE);
		}
	}

	void OnAnimationUniEvent(AnimationUniEvent unievent)
	{

		// Only the end of the clip this task started counts; ANIMATION_END for any other clip is
		// ignored.
		if (unievent.type == AnimationUniEvent.ANIMATION_END&&animationName.Equals (unievent.animationName)) {
			LogUtils.d (TAG, "OnAnimationUniEvent End " + unievent.animationName);
			Stop (ON_ANIM_END);
			UniEventManager.Instance.RemoveListener<AnimationUniEvent>(OnAnimationUniEvent);
		}

	}
	
	public override void Start(SAMsg samMsg)
	{
		LogUtils.i(TAG, "tast start! samMsg = " + samMsg);
		base.Start(samMsg);

		bool isMp3Audio = false;
		if (null != mModel)
		{
			mModel.ResetItemMeshScale();
			string animName = samMsg.actionName;
			if (string.IsNullOrEmpty(animName))
			{
				LogUtils.e(TAG, "samMsg.actionName is null");
				// The Stop is queued on the main thread, and the return skips speech as well.
				Loom.QueueOnMainThread (() => {
					Stop("samMsg.actionName is null");
				});

				return;
			}
			
			BotResInfos botResInfos = UASceneManager.self.GetCurrentResInfos();
			AvatarInfo avatarInfo = AvatarInfoCacheUtils.GetInstance().GetAvatarInfo(UInfoUtils.GetBotId(), UInfoUtils.GetUid(), botResInfos.avcVersion);
			
			ActionInfo actionInfo = null;
			LogUtils.d (TAG, "BotId = " + UInfoUtils.GetBotId() + ", avatarActionInfos.size = " + avatarInfo.avatarActionInfos.Count);
			// Maps the message's action key through the current avatar's action table. A found key
			// plays actionInfo.actionName; a missing key leaves animName empty, so no animation
			// starts and animationName is not updated.
			if (avatarInfo.avatarActionInfos.TryGetValue (samMsg.actionName, out actionInfo)) {
				animName = actionInfo.actionName;
			} else {
				
				animName = string.Empty;
				LogUtils.e(TAG + "botId: " + UInfoUtils.GetBotId() + " " + samMsg.ToString() + "动作不存在！！");
			}
			LogUtils.d(TAG + "botId-->" + UInfoUtils.GetBotId() + "----->" + samMsg.ToString() + "--anim(action.actionName)-->" + animName);
			
			if(!string.IsNullOrEmpty(animName))
			{
				animationName = animName;
				mModel.SetAnimation(animName,false);
			}
			// When the chosen animation carries its own audio, the TTS step below is skipped.
			isMp3Audio = mModel.HasAudio(animName);
			LogUtils.d(TAG,"PauseM4AAudio--");
			PelneTroBridge.GetInstance().PauseM4AAudio();
            // 开始播放动作后才停止mp3
            EventDispatcher.Instance.Dispatch(CustomEvent.ON_STOP_MP3);
		}
		

		// isMp3Audio stays false when no model was found, so speech still plays without one.
		if (isMp3Audio)
		{
			return;
		}

		if(mPlayer != null)
		{
			//播放语音，如果传过来的是tts结构体就用结构体播放，兼容以前说文本话术的广播语音
			if (samMsg.tTSCommonData != null)
			{
				mPlayer.Play(samMsg.tTSCommonData,false);
			}
			else
			{				
				string speechText = samMsg.speechText;
				LogUtils.d("abc Unity--->TouchActionTask  play tts, speechText = " + speechText);
				mPlayer.Play(speechText,false);
			}
		}
	}
	
	public override void Pause(string res)
	{
		base.Pause(res);
		
		if (mPlayer != null)
		{
			mPlayer.Pause();
		}
	}

	public override void Stop(string res)
	{
		LogUtils.i(TAG,"Stop in TouchActionTask");
		base.Stop(res);
		
		if (mPlayer != null)
		{
			mPlayer.Stop();
		}

		//移除动画的广播事件
		UniEventManager.Instance.RemoveListener<AnimationUniEvent>(OnAnimationUniEvent);
		//移除相机切换的广播事件
		EventDispatcher.Instance.RemoveListener<bool>(UniEvent.On_APP_PAUSE, OnAppPause);
		
	}
	
	public override void Resume(string res)
	{
		base.Resume(res);
		
		if (mPlayer != null)
		{
			mPlayer.Resume();
		}
	}
	
	/// <summary>
	/// Abandon does not call base; it removes both listeners.
	/// </summary>
	public override void Abandon(String res)
	{
		UniEventManager.Instance.RemoveListener<AnimationUniEvent>(OnAnimationUniEvent);
		EventDispatcher.Instance.RemoveListener<bool>(UniEvent.On_APP_PAUSE, OnAppPause);
	}
}
