/*
 * Weather task. Start plays the message's action group on the Robot model. On car builds whose
 * params hold "showInfo", it parses that JSON, takes the first entry of "data" and picks a
 * background spine effect from the text of its "weather" field. OnAnimEnd only logs. Stop hides
 * the effect and unsubscribes from ON_ANIMATION_END, as Abandon also does.
 */
using ModelAnimation;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeatherActionTask : SpeechActionTask
{
	private const string TAG = "abc Unity--->WeatherActionTask ";
	private ModelAnimator m_model;
	private string m_animName;

	public WeatherActionTask()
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
			
			// Subscribed from construction until Stop or Abandon.
			EventDispatcher.Instance.AddListener<string>(CustomEvent.ON_ANIMATION_END, OnAnimEnd);
    }
	
	/// <summary>
	/// Only logs; nothing here stops the task.
	/// </summary>
	private void OnAnimEnd(string clipName)
	{
		if (string.IsNullOrEmpty(m_animName))
		{
			LogUtils.d(TAG, "--m_animName is null-----Stop WeatherActionTask------" + clipName);
		}

		if(!string.IsNullOrEmpty(m_animName) && m_animName.Equals(clipName))
		{
			LogUtils.d(TAG, "-------Stop Weather------"  + clipName);
		}
	}

	public override void Start(SAMsg samMsg)
	{
		base.Start(samMsg);
		if(m_model)
		{
			m_animName = samMsg.actionGroupName;
			LogUtils.d(TAG, "weather animName-->" + m_animName);
			if (!string.IsNullOrEmpty(m_animName))
			{
				m_model.SetAnimation(m_animName,false);
			}
		}

		// 天气展示
		if (UniConfig.IsCar && paramsMap.ContainsKey("showInfo"))
		{
			string showInfo = (string)paramsMap["showInfo"];
			Dictionary<string, object> data = MiniJSON.Json.Deserialize(showInfo) as Dictionary<string, object>;
			List<object> dataList = data.GetObjectValue("data") as List<object>;
			// An empty "data" array ends Start with no background effect shown.
			if (dataList.Count == 0)
			{
				LogUtils.e(TAG, "weather(showInfo) json data ll.Count = 0");
				return;
			}

			Dictionary<string, object> weatherMap = dataList[0] as Dictionary<string, object>;

			SpineEffectManager spineEffectManager = Camera.main.GetComponent<SpineEffectManager>();


			string weather = weatherMap.GetStringValue("weather");
			// Checks run in this order and the first match wins: 晴 sunny, 雨 rain, 云 cloud, 雪 snow,
			// 霾 haze. "多云转雨" contains 雨, which is tested before 云, so it gets "yutian"; text with
			// none of them gets "tianqi".
			if (weather.Contains("晴"))
			{
				spineEffectManager.ShowBgEffect("qingtian");
			}
			else if (weather.Contains("雨"))
			{
				spineEffectManager.ShowBgEffect("yutian");
			}
			else if (weather.Contains("云"))
			{
				spineEffectManager.ShowBgEffect("duoyun");
			}
			else if (weather.Contains("雪"))
			{
				spineEffectManager.ShowBgEffect("xuetian");
			}
			else if (weather.Contains("霾"))
			{
				spineEffectManager.ShowBgEffect("maitian");
			}
			else
			{
				spineEffectManager.ShowBgEffect("tianqi");
			}
		}
	}
	
	public override void Stop(string res)
	{
		base.Stop(res);

		EventDispatcher.Instance.RemoveListener<string>(CustomEvent.ON_ANIMATION_END, OnAnimEnd);

		// 天气展示
		SpineEffectManager spineEffectManager = Camera.main.GetComponent<SpineEffectManager>();
		// Runs on every Stop, whether or not Start showed an effect.
		if (null != spineEffectManager)
			{spineEffectManager.HideBgEffect();}
	}
	
	public override void Abandon(String res)
	{
		base.Abandon(res);
		EventDispatcher.Instance.RemoveListener<string>(CustomEvent.ON_ANIMATION_END, OnAnimEnd);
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
