/*
 * Turns each TouchBodyEvent into touch feedback. It first resets the shop tab, checks the network
 * and shows a one-time silent-mode tip. The touched part's name then picks a feedback subtype and
 * a report type. In the idle states the touch only plays a local sound and stops the current task.
 * In any other state, a per-subtype counter yields a repeat count that drives the beacon reports,
 * the ReportTaskActionManager request and the condition map of a TouchActionTask submitted to
 * SpeechActionTaskManager. Listening starts in Start and stops in OnDestroy.
 */
using System;
using Tts;
using UnityEngine;
using Manager.EventManager;
using Manager.TouchManager;

public class TouchEventListener : MonoBehaviour
{
	private const string TAG = "unity-->TouchEventListener";
	private ILuaTouchProcessor m_luaTouchProcessor = null;
	private int[] POSITION_FOR_REPORT = new int[] { 0, 0, 1, 2, 4/*左胳膊*/, 5/*右胳膊*/, 3, 0, 0 };
	private static readonly int MAX_COUNT = 3;
	/// <summary>
	/// One repeat counter per touch subtype, indexed by touchType; subtypes of 9 or more are not
	/// counted.
	/// </summary>
	private int[] touchCounter = new int[9];
	private int testFlag = 1;
	void Awake()
	{
	}
	
	void Start()
	{
		UniEventManager.Instance.AddListener<TouchBodyEvent>(OnTouchEvent);
	}

    void OnDestroy()
    {
	    UniEventManager.Instance.RemoveListener<TouchBodyEvent>(OnTouchEvent);
    }
	private void OnTouchEvent(TouchBodyEvent uniEvent)
	{
		processTouchEvent(uniEvent);
    }

	private void processTouchEvent(TouchBodyEvent uniEvent)
	{
		//点击任何地方都切换到礼赠分类
		EventDispatcher.Instance.Dispatch("on_reset_shop_tab", UniConfig.ITEM_TYPE.GIFT);
		int taskType = SpeechActionTaskManager.GetInstance().GetCurTaskType();
		// These defaults survive when no body part matches below, giving touchType 1 and eventId
		// 0; a chest touch sets only touchType and keeps eventId 0.
		int eventId = 0;
		int touchType = 1;

		// The name is matched below exactly for head, chest and waist and by substring for hands,
		// legs and tail, and the first test that matches wins.
		string name = uniEvent.touchBody;
        LogUtils.d(TAG, "dev debug unity OnTouchEvent = " + name);


        // An empty part name also ends here, and shows the same network-error toast.
        if (!UniNetWork.NetworkUtils.IsNetworkReachable() || string.IsNullOrEmpty(name))
        {
			PelneTroBridge.GetInstance().showToastLong(UniConfig.NETWORK_ERROR);
			return;
		}
		//静音提醒
		/**
		 * 用户第一次触摸静音提示   用户后续触摸不再提示  无论有无静音模式
		 * **/
		if(!(UASceneManager.self.GetSilentTipsShow())){
			// The tip is marked as shown only when silent mode was found, so touches made before
			// that keep checking.
			bool isSilent = PelneTroBridge.GetInstance().IsMediaSilentMode();
			if (isSilent) {
				LogUtils.d(TAG, "isMediaSilentMode-->true");
				PelneTroBridge.GetInstance().showToastLong(UniConfig.MEDIA_SILENCE_TIPS);
				UASceneManager.self.SetSilentTipsShow(true);
			}
		}
		//Default touch type
		if ("bounding_head".Equals(name)) {
			touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.HEAD;
			eventId = (int)UniConfig.USER_REPORT_TYPE.atHEAD;
		} else if (name.Contains ("bounding_handL")) {
			touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.LEFT_HAND;
			eventId = (int)UniConfig.USER_REPORT_TYPE.atHAND;
		} else if (name.Contains ("bounding_handR")) {
			touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.RIGHT_HAND;
			eventId = (int)UniConfig.USER_REPORT_TYPE.atHAND;
		} else if ("bounding_chest".Equals (name)) {
			touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.CHEST;
		} else if ("bounding_waist".Equals(name)) {// bounding_waist
			touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.WAIST;
			eventId = (int)UniConfig.USER_REPORT_TYPE.atWAIST;
		} else if (name.Contains ("bounding_LegL") || name.Contains ("bounding_LegR")) {
            // 违规动作检测：摸腿、摸屁股、摸尾巴时上报违规动作
            touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.UNDER_WAIST;
			eventId = (int)UniConfig.USER_REPORT_TYPE.atWAIST;
		} else if (name.Contains ("bounding_tail")) {
			touchType = (int)UniConfig.TOUCH_FEEDBACK_SUBTYPE.TAIL;
			eventId = (int)UniConfig.USER_REPORT_TYPE.atTAIL;
		}
		// The three idle states skip the counter, the reports and the touch task; the sound plays
		// in IDLE and AUTO_WAKED_UP only, while the current task is stopped in all three.
		if(taskType == (int)UniConfig.SPEECH_ACTION_TYPE.IDLE ||
		   taskType == (int)UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE ||
		   taskType == (int)UniConfig.SPEECH_ACTION_TYPE.AUTO_WAKED_UP) {
			if(taskType == (int)UniConfig.SPEECH_ACTION_TYPE.IDLE || taskType == (int)UniConfig.SPEECH_ACTION_TYPE.AUTO_WAKED_UP){
				// The path is "Audio/", then "" or "<botId>/" from GetBotAudioPath, then
				// TOUCH_MP3.
				Singleton<LocalAudioPlayer>.Instance.Play("Audio/" + GetBotAudioPath() + UniConfig.TOUCH_MP3, null);
			}
			SpeechActionTask task = SpeechActionTaskManager.GetInstance().GetCurTask();
			if(task != null)
			{
				LogUtils.d(TAG, "long idle task is running, going to stop it ");
				task.Stop(string.Empty);
			}
		}else {
			int _count = 0;
			if (touchCounter.Length > touchType) {
				// With MAX_COUNT 3, successive touches of one part give _count 0, 1, 2 and 3, then
				// start again at 0. The fourth touch raises the counter to 4, which exceeds
				// MAX_COUNT, so _count is capped at 3 and the counter reset; the modulo leaves 0
				// to 2 unchanged.
				_count = touchCounter[touchType]++;
				if (touchCounter [touchType] > MAX_COUNT) {
					_count = MAX_COUNT;
					touchCounter [touchType] = 0;
				} else {
					_count = _count %MAX_COUNT; 
				}
			}
			string _eventId = string.Empty;
			LogUtils.d(TAG, "model: "+ uniEvent.modelTag + " type: " + uniEvent.type + " body: " + uniEvent.touchBody + " count: " + (_count + 1));
			// The first touch sends the plain id and the third and fourth send multiple_ plus that
			// id; the second touch sends no beacon.
			if (_count == 0) {
				_eventId = GetReportEventIdByTouch((UniConfig.TOUCH_FEEDBACK_SUBTYPE)touchType);
                BeconReport(_eventId);
			} else if(_count > 1){
				_eventId = "multiple_" + GetReportEventIdByTouch((UniConfig.TOUCH_FEEDBACK_SUBTYPE)touchType);
				BeconReport (_eventId);
			}
			// 违规动作上报
			ReportTaskActionManager.GetInstance().SendRequest(eventId);

			LogUtils.d(TAG, "start touch task");
			SACondition condition = new SACondition();
			TouchActionTask task = new TouchActionTask(touchType, uniEvent);
			condition.condMap.Add((int)SAConstants.CONDITION_KEYS.CONVERSATION_STATE, (int)SAConstants.CONDITION_VALUES.CONVERSATION_TOUCH);
			condition.condMap.Add((int)SAConstants.CONDITION_KEYS.INTERACTION, touchType);
			condition.condMap.Add((int)SAConstants.CONDITION_KEYS.GESTURE, (int)SAConstants.CONDITION_VALUES.GESTURE_TAP);
			condition.condMap.Add((int)SAConstants.CONDITION_KEYS.VOICE, (int)SAConstants.CONDITION_VALUES.NO_VOICE);
			// REPEAT_TOUCH carries the one-based repeat count, from 1 to 4.
			condition.condMap.Add((int)SAConstants.CONDITION_KEYS.REPEAT_TOUCH, _count + 1);
			task.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TOUCH_FEEDBACK);
			task.saCondtion = condition;
			SpeechActionTaskManager.GetInstance().SubmitTask(task);
		}
	}
	void reportClick(int type)
	{	
	}

	private string GetBotAudioPath(){
		string botPath;
		UInfo uinfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
		bool sIsWallPaperProcess = PelneTroBridge.GetInstance().isWallPaperProcess();
		int botId = uinfo.GetBotId();
		// In the wallpaper process the bot id comes from the cached wallpaper info, and missing
		// info gives an empty path.
		if (sIsWallPaperProcess) {
			WallpaperInfo info = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();
			if(info == null){
				LogUtils.e(TAG, "wall paper info is null....");
				return String.Empty;
			}
			botId = info.botId;
		}
		// NVPU_DAJI and TAIKONG_DAJI use the Audio root; any other id gets its own folder, so id 7
		// gives "7/".
		botPath = (botId == UniConfig.NVPU_DAJI ||  botId == UniConfig.TAIKONG_DAJI) ? String.Empty : botId + "/";
		return botPath;
	}
	private string GetReportEventIdByTouch(UniConfig.TOUCH_FEEDBACK_SUBTYPE touchType)
	{
		// Both hands share touch_hand; a subtype without a case gives the empty string, which
		// makes the repeated report just "multiple_".
		string _eventId = String.Empty;
		switch (touchType) {
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.HEAD:
			_eventId = "touch_head";
			break;
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.CHEST:
			_eventId = "touch_chest";
			break;
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.LEFT_HAND:
			_eventId = "touch_hand";
			break;
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.RIGHT_HAND:
			_eventId = "touch_hand";
			break;
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.TAIL:
			_eventId = "touch_tail";
			break;
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.UNDER_WAIST:
			_eventId = "touch_leg";
			break;
		case UniConfig.TOUCH_FEEDBACK_SUBTYPE.WAIST:
			_eventId = "touch_waist";
			break;
		}
		return _eventId;			
	}
	
	private void BeconReport(string eventId){
		string source_page = UniConfig.GetBeconSourcePage();
		// Every report uses the character page and the current beacon source page, and only the
		// event id varies.
		PelneTroBridge.GetInstance().beaconReport(UniConfig.PAGE_CHARACTER, source_page, String.Empty, eventId, null);
	}
}
