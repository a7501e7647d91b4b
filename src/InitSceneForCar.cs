/*
 * Sets up the avatar scene on startup and tears it down again when the scene is destroyed. Awake
 * caps the frame rate, initialises UASceneManager, hides the voice canvas when the config disables
 * it, and subscribes to the avatar-loaded and avatar-change events. A change request reloads the
 * scene through LoadScene. LoadScene destroys the current Robot and ModelInstance objects, unloads
 * asset bundles, then reinitialises bot info and the scene. Update keeps a rolling FPS figure and
 * sends the Escape key to the exit handler. The exit handler stops audio, animation, TTS and
 * queued speech-action tasks. OnDestroy removes the listeners that Awake added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ASR;
using jce;
using Tts;

public class InitSceneForCar : MonoBehaviour
{	
	private const string TAG = "syvenex debug Unity InitSceneForCar ";

	public float _updateRateTime = 1.0f; // fps的显示频率
	public int _FPS = 60;

	/// <summary>
	/// Rolling FPS window: frames counted since _lastUpdateShowTime are divided by the real seconds
	/// elapsed, and the result is stored in _finalFPS.
	/// </summary>
	private float _lastUpdateShowTime;
	private int _frameCount;
	private float _finalFPS;

	private RawImage mEffect;
    private bool isLoaded = false;
    private int mCountTime = 0;
    private Vector2 resolution;

    public AndroidJavaObject AdLocusJo;

	/// <summary>
	/// The old tagged objects are destroyed immediately, before the unload calls, so their assets
	/// are no longer referenced when UnloadUnusedAssets runs in the same frame. With no argument
	/// the bot id is 20004.
	/// </summary>
	public void LoadScene(int botId = 20004) {
		// delete all instance in previous scene
		GameObject robot = GameObject.FindGameObjectWithTag("Robot");
		DestroyImmediate(robot);
		GameObject replaceModel = GameObject.FindGameObjectWithTag("ModelInstance");
		DestroyImmediate(replaceModel);

		// unload ab
		ResourceUtils.UnloadAllAB();
		Resources.UnloadUnusedAssets();

		// The global bot id is updated before the scene manager reinitialises bot info and the
		// scene for that id.
		UniConfig.BOTID = botId;
		UASceneManager.self.InitBotInfo(botId);
		UASceneManager.self.InitScene2();
	}

	void Awake() {
		resolution =  new Vector2 (Screen.width, Screen.height);
		LogUtils.d(TAG, "====InitSceneForCar===Awake========");
		GL.Clear(true, true, new Color(0,0,0,0));
		// Unity ignores targetFrameRate while vSyncCount is non-zero, so vSync is switched off on
		// the next line for the _FPS cap to take effect.
		Application.targetFrameRate = _FPS;
		QualitySettings.vSyncCount = 0;
		ReportClick();

		UASceneManager.self.init();
		if (!UniConfig.IsShowVoiceCard)
		{
			var _voiceCanvaseObj = GameObject.FindGameObjectWithTag("UICanvas");
			_voiceCanvaseObj.SetActive(false);
		}

		// listen event
		EventDispatcher.Instance.AddListener("on_avatar_load_finish", OnAvatarLoadFinish);
		EventDispatcher.Instance.AddListener<int>("change_avatar", OnRecevieAvatarOutSide);
	}

	/// <summary>
	/// Handler for "change_avatar". The reload goes through Loom.MakeSureRunInMainThread instead of
	/// being called directly, because LoadScene destroys and unloads Unity objects.
	/// </summary>
	private void OnRecevieAvatarOutSide(int botId) {
		LogUtils.d(TAG, "OnRecevieAvatarOutSide botId = " + botId);
		Loom.MakeSureRunInMainThread(() => {
			this.LoadScene(botId);
		});
	}

	/// <summary>
	/// 形象加载完成
	/// </summary>
	void OnAvatarLoadFinish() {
		LogUtils.d(TAG, "=====OnAvatarLoadFinish=======");
		Loom.QueueOnMainThread(() => {
			PelneTroBridge.GetInstance().LoadAvatarFinish();
		});
	}
	
	// Use this for initialization
	void Start () {
		
		// Starts the first FPS window at the current real time with zero frames.
		_lastUpdateShowTime = Time.realtimeSinceStartup;
		_frameCount = 0;

        ShowAvatarEffect();

        BridgeUtils.SetOutterMainfFrameVisble(true);
	}

    /// <summary>
    /// Registers a weight table with the TTS cache manager, with keys 1 to 6 mapped to 5, 4.5, 4,
    /// 3.5, 1 and 2, and then initialises the scene.
    /// </summary>
    private void ShowAvatarEffect()
    {
        Dictionary<int, float> dict = new Dictionary<int, float>();
        dict.Add(1, 5);
        dict.Add(2, 4.5f);
        dict.Add(3, 4);
        dict.Add(4, 3.5f);
        dict.Add(5, 1);
        dict.Add(6, 2);
        TTSSpeechCacheManager.GetInstance().SetCondWeightMap(dict);

        UASceneManager.self.InitScene2();
    }

	// Update is called once per frame
	void Update () {
		_frameCount++;
		
		// Example: with _updateRateTime 1.0, 62 frames counted over 1.02 s give _finalFPS = 62 /
		// 1.02 ≈ 60.8, and a new window starts.
		if(Time.realtimeSinceStartup-_lastUpdateShowTime>=_updateRateTime)
		{
			_finalFPS = _frameCount/(Time.realtimeSinceStartup-_lastUpdateShowTime);
			_lastUpdateShowTime = Time.realtimeSinceStartup;
			_frameCount = 0;
		}
        
		// On Android, Unity reports the hardware back button as KeyCode.Escape.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			LogUtils.d(TAG, " click physics back btn.");
			OnClickExitBtn();
		}
    }

	void OnApplicationFocus(bool hasFocus){
		if (hasFocus){
			LogUtils.d(TAG, "Application is on focus");
		} else{
			LogUtils.d(TAG, "Application is outof focus ");
		}
	}

	/// <summary>
	/// LAST_PAGE is set on every pause and every resume. In both branches a resume makes the outer
	/// main frame visible again. When NEED_TO_SEND_REQ is false, a click is also reported and the
	/// method returns before logging.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
        UniConfig.LAST_PAGE = "300101";
        //是否需要点击action才发送action请求
        if (!UniConfig.NEED_TO_SEND_REQ)
        {
            ReportClick();
            if (!pauseStatus)
            {
                BridgeUtils.SetOutterMainfFrameVisble(true);
            }
            return;
        }
        if (pauseStatus){
			LogUtils.d(TAG, "Application is paused ");
		} else{
            //这里是为了解决当进入整个物体看不见的问题
            LogUtils.d(TAG, "Application is resumed");
            BridgeUtils.SetOutterMainfFrameVisble(true);
        }
	}

	/// <summary>
	/// activeSelf reflects only the object's own flag, so an object whose parent is inactive is
	/// still logged as visible.
	/// </summary>
	private void PrintLog(){
		GameObject replaceModel = GameObject.FindGameObjectWithTag("ModelInstance");
			if(replaceModel)
            {
				if(replaceModel.activeSelf)
					LogUtils.d(TAG, "modelInstance存在的并可见,pos="+replaceModel.transform.position);
				else
					LogUtils.e(TAG, "modelInstance存在但不可见");
			}
			else
				LogUtils.e(TAG, "modelInstance不存在");

			GameObject robot = GameObject.FindGameObjectWithTag("Robot");
			if(robot)
            {
				if(robot.activeSelf)
					LogUtils.d(TAG, "robot存在并可见, pos="+robot.transform.position);
				else
					LogUtils.e(TAG, "robot存在但不可见");
			}
			else
				LogUtils.e(TAG, "robot不存在");
	}

	private void OnMoveCharacter(){
		RotateCam();
	}

	public void OnClickBackToCharacterPanel()
    {

	}

	/// <summary>
	/// Closes the outer frame first, then stops audio on the ModelInstance root, puts the Robot
	/// animator back to idle, and finally stops TTS and clears pending speech-action tasks.
	/// </summary>
	public void OnClickExitBtn(){
		ReportClick("04", 200);
		BridgeUtils.CloseOutterMainFrame();

		GameObject replaceModel = GameObject.FindGameObjectWithTag("ModelInstance");
		if(replaceModel)
        {
			var audioPlayer = replaceModel.GetComponent<RobotAudioPlayer> ();
			audioPlayer.StopAll ();
		}
    
		GameObject robot = GameObject.FindGameObjectWithTag("Robot");
		if(robot)
        {
			var modelAnimator = robot.GetComponent<ModelAnimation.ModelAnimator> ();
		
			if(modelAnimator){
				modelAnimator.ResetToIdle();
			}
		}
    
		var tts = Tts.TtsPlayer.GetInstance();
		//停止讲解和动作播放
		tts.Stop();
		SpeechActionTaskManager.GetInstance().ClearAllTasks(); 
    }

	/// <summary>
	/// The listeners are removed with the same delegates used in Awake, so the dispatcher no longer
	/// calls into this destroyed component.
	/// </summary>
	void OnDestroy() {
		// remove event
		EventDispatcher.Instance.RemoveListener("on_avatar_load_finish", OnAvatarLoadFinish);
		EventDispatcher.Instance.RemoveListener<int>("change_avatar", OnRecevieAvatarOutSide);
        
        LogUtils.d("syvenex debug Unity InitSceneForCar ====UnloadUnusedAssets====");
        ResourceUtils.UnloadAllAB();
		Resources.UnloadUnusedAssets();
	}

	private void ReportClick(string slot = "-1", int actionType = 100){
	}

	/// <summary>
	/// Example: a camera at (1.2, 1.6, -3) moves to (-0.5, 1.6, -3). The model turns to face it,
	/// then its x rotation is zeroed so that only yaw and roll remain.
	/// </summary>
	public void RotateCam() {
		LogUtils.d(TAG,"camera posx--->" + Camera.main.transform.position.x);
		float x = -0.5f;
		float y = Camera.main.transform.position.y;
		float z = Camera.main.transform.position.z;

		Camera.main.transform.position = new Vector3(x,y,z);

        GameObject replaceModel = GameObject.FindWithTag("ModelInstance");
		replaceModel.transform.LookAt(Camera.main.transform.position);
		replaceModel.transform.eulerAngles = new Vector3(0.0f, replaceModel.transform.eulerAngles.y, replaceModel.transform.eulerAngles.z);
	}

	/// <summary>
	/// The first button reloads the scene for bot 14002. The second plays a two-clip list on the
	/// animator found under ModelInstance.
	/// </summary>
	private void OnGUIxx()
    {
        if (GUI.Button(new Rect(0, 400, 200, 100), "++++"))
        {
            LoadScene(14002);
        }

        if (GUI.Button(new Rect(0, 600, 200, 100), "-----"))
        {

            GameObject replaceModel = GameObject.FindGameObjectWithTag("ModelInstance");
            var animator = replaceModel.GetComponentInChildren<ModelAnimation.ModelAnimator>();
            animator.SetAnimationList(new string[] {
                "serve_loading01start",
                "serve_loading01loop"
            }, false);
        }
    }

	/// <summary>
	/// Finds ASRVoiceBehaviour on the ASRManager-tagged object and passes a fixed phrase to
	/// StartRecognize.
	/// </summary>
	public void TestPause() {
		
        ASRVoiceBehaviour _asrVoiceBehaviour = GameObject.FindWithTag("ASRManager").GetComponent<ASRVoiceBehaviour>();
        ASRManager _asrManager = _asrVoiceBehaviour.GetASRManager();
		_asrManager.StartRecognize("暂停");
	}

	public void TestStart() {
        ASRVoiceBehaviour _asrVoiceBehaviour = GameObject.FindWithTag("ASRManager").GetComponent<ASRVoiceBehaviour>();
        ASRManager _asrManager = _asrVoiceBehaviour.GetASRManager();
		_asrManager.StartRecognize("播放新闻");
	}
}
