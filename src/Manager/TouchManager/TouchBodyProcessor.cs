/*
 * Turns a touch on one of this model's colliders into a TouchBodyEvent raised on UniEventManager.
 * The event is classed as a tap, short slide or long slide by how far the first finger moved
 * vertically. On Began the main camera raycasts and keeps the hit collider's name in touchBody,
 * which then acts as the pending flag. Once the finger has been down over 500 ms the event is sent
 * during Moved or Stationary, otherwise on Ended. touchBody and isTriger allow at most one event
 * per touch.
 */
using UnityEngine;
using Manager.EventManager;

namespace Manager.TouchManager
{
	/// <summary>
	/// Touch体内测脚本
	/// </summary>
	public class TouchBodyProcessor : MonoBehaviour, TouchProcessor.ITouchEventListener
	{
		private const string TAG = "unity-->TouchBodyProcessor";
		//鼠标拖拽的距离
		private float preTouchY;
		//记录滑动事件是否已经触发过
		private bool isTriger = false;

		/// <summary>
		/// Start time of the current touch in milliseconds from getCurrentTimeInMills, compared
		/// against the 500 ms hold threshold.
		/// </summary>
		private long currentMillis = 0;

		//后续Exe项目使用
		private string touchBody = string.Empty;
		//Fbx模型的Tag
		private string modelTag = string.Empty;

		private Camera m_camera;

		void Awake ()
		{
			// The hit-testing camera is found once by the MainCamera tag. The object's own tag
			// becomes modelTag, which every sent event carries.
			m_camera = GameObject.FindWithTag ("MainCamera").GetComponent<Camera> ();
			//tag现在已经改为bodyTag
			modelTag = this.gameObject.tag;
		}

		// Use this for initialization
		void Start ()
		{
			TouchProcessor touchProcessor = GetComponent<TouchProcessor> ();
			if (touchProcessor != null) {
				touchProcessor.AddListener (TouchProcessor.PRIORITY_MID, this);
			}
		}

		void OnDestroy ()
		{
			TouchProcessor touchProcessor = GetComponent<TouchProcessor> ();
			if (touchProcessor != null) {
				touchProcessor.RemoveListener (this);
			}
		}

		/// <summary>
		/// Raises the touch event event.
		/// </summary>
		/// <param name="touch">Touch.</param>
		public bool OnTouchEvent(Touch[] touches)
		{
			LogUtils.d(TAG, "abc debug TouchBodyProcessor OnTouchEvent");
			bool isProcessed = false;
			if (touches.Length >= 1) {
				Touch touch = touches[0];
				switch (touch.phase) {
				case TouchPhase.Began: {
					currentMillis = getCurrentTimeInMills ();
					// A new touch resets isTriger so it may send one event. isProcessed is true
					// only if the ray hits a collider.
					isTriger = false;
					Ray ray = m_camera.ScreenPointToRay (touch.position);  
					//从摄像机发出到触摸点的射线  
					RaycastHit hitInfo;
					if (Physics.Raycast (ray, out hitInfo)) { 
						LogUtils.d(TAG, "TouchPhase.Began OnBodyTouched-> " + hitInfo.collider.gameObject.name);
						touchBody = hitInfo.collider.gameObject.name;
						isProcessed = true;
					} else {
						isProcessed = false;
					}
					// The start y is recorded even on a miss; it is the reference for deltaY in
					// later phases.
					preTouchY = touch.position.y;
					break;
				}
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					{
						if (!string.IsNullOrEmpty (touchBody)) {
							// Example: a finger pressed at y 400 and at y 600 after 600 ms gives
							// deltaY 200 and a short slide. touchBody is then cleared, so no
							// further event follows this touch.
							if ((getCurrentTimeInMills () - currentMillis) > 500) {    //按下一段时间之后来监测距离是否滑动过
								float deltaY = Mathf.Abs (touch.position.y - preTouchY);
								SendTouchEvent (modelTag, GetTouchType (deltaY), touchBody);
								touchBody = string.Empty;
								isTriger = true;
								isProcessed = true;
							}
						} else {
							// This branch runs whenever no body is pending, including every moved
							// frame after the event was already sent. It dispatches on_click_blank
							// each time without marking the touch processed.
							LogUtils.d (TAG, "====click blank=====++++++==========");

							EventDispatcher.Instance.Dispatch ("on_click_blank");
						}

						break;
					}
				case TouchPhase.Ended:
					{
						LogUtils.d(TAG, "TouchPhase.Ended--> " + touch.position.x + " " + touch.position.y);
						// Sends only if the hold threshold was never reached while moving, so
						// touches shorter than 500 ms are classified here using the release point.
						if (!string.IsNullOrEmpty (touchBody) & !isTriger) {
							float deltaY = Mathf.Abs (touch.position.y - preTouchY);
							int type = GetTouchType (deltaY);
							SendTouchEvent (modelTag, GetTouchType (deltaY), touchBody);
							touchBody = string.Empty;
							isTriger = true;
							isProcessed = true;
						}
						break;
					}
				}
			}
			LogUtils.d(TAG, "OnTouchEvent isProcessed " + isProcessed);
			return isProcessed;
		}

		/// <summary>
		/// Debug helper for the mouse. On press, hold and release it draws a main-camera ray
		/// shifted by (1,1,1) in red and rays from the camera tagged TAG_MODECAMERA. It raycasts
		/// along that camera's ray and logs the hit object's name, changing no fields.
		/// </summary>
		private void ProcessMouseEvent()
		{
			//鼠标 拖动 点击 bug调试
			GameObject modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);
			GameObject mainGameObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MAINCAMERA);
			Vector3 temp = Vector3.one;
			if (Input.GetMouseButtonDown(0))
			{
				LogUtils.d(TAG, 
					System.DateTime.Now.ToString("hh-mm-ss ") + " MouseDown "
					+ Input.mousePosition.x + " " + Input.mousePosition.y);

				//从摄像机发出到触摸点的射线  
				Ray ray = Camera.main.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				ray.origin -= temp;
				Debug.DrawRay (ray.origin, ray.direction, Color.red);

				modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);

				Camera modeCamera = modeCameraObj.GetComponent<Camera>();

				ray = modeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				Debug.DrawRay (ray.origin, ray.direction, Color.yellow);

				ray = modeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				Debug.DrawRay (ray.origin, ray.direction, Color.blue);

				RaycastHit hitInfo;
				
				//划出射线，只有在scene视图中才能看到  
				if (Physics.Raycast (ray, out hitInfo)) {
					LogUtils.d(TAG, 
						System.DateTime.Now.ToString("hh-mm-ss ") + " MouseDown "
						+ hitInfo.collider.gameObject.name);

				}
			}

			if (Input.GetMouseButton(0))
			{
				if (LogUtils.EnableLog) {
					LogUtils.d(TAG, 
						System.DateTime.Now.ToString("hh-mm-ss ") + " MouseMove "
						+ Input.mousePosition.x + " " + Input.mousePosition.y);
				}
				//从摄像机发出到触摸点的射线  
				Ray ray = Camera.main.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				ray.origin -= temp;
				Debug.DrawRay (ray.origin, ray.direction, Color.red);

				modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);

				Camera modeCamera = modeCameraObj.GetComponent<Camera>();

				ray = modeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				Debug.DrawRay (ray.origin, ray.direction, Color.yellow);

				ray = modeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				if (LogUtils.EnableLog) {
					Debug.DrawRay (ray.origin, ray.direction, Color.blue);
				}

				RaycastHit hitInfo;

				//划出射线，只有在scene视图中才能看到  
				if (Physics.Raycast (ray, out hitInfo, 100.0f)) { 
					LogUtils.d(TAG, 
						System.DateTime.Now.ToString("hh-mm-ss ") + " MouseMove "
						+ hitInfo.collider.gameObject.name);

				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				if (LogUtils.EnableLog) {
					LogUtils.d(TAG, 
						System.DateTime.Now.ToString("hh-mm-ss ") + " MouseUp "
						+ Input.mousePosition.x + " " + Input.mousePosition.y);
				}
				//从摄像机发出到触摸点的射线
				Ray ray = Camera.main.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

				ray.origin -= temp;
				Debug.DrawRay (ray.origin, ray.direction, Color.red);

				modeCameraObj = GameObject.FindGameObjectWithTag(UniConfig.TAG_MODECAMERA);

				Camera modeCamera = modeCameraObj.GetComponent<Camera>();

				ray = modeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
				Debug.DrawRay (ray.origin, ray.direction, Color.yellow);

				ray = modeCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

				if (LogUtils.EnableLog) {
					Debug.DrawRay (ray.origin, ray.direction, Color.blue);
				}
				RaycastHit hitInfo;
				//划出射线，只有在scene视图中才能看到  
				if (Physics.Raycast (ray, out hitInfo)) { 
					if (LogUtils.EnableLog) {
						LogUtils.d(TAG, 
							System.DateTime.Now.ToString("hh-mm-ss ") + " MouseUp "
							+ hitInfo.collider.gameObject.name);
					}

				}
			}
		}

		private long getCurrentTimeInMills ()
		{
			// DateTime ticks are 100 ns, so dividing the difference from the epoch value built
			// below by 10000 gives milliseconds. The current time comes from DateTime.Now.
			long currentMdllis = System.DateTime.Now.Ticks;
			System.DateTime dtFrom = new System.DateTime (1970, 1, 1, 0, 0, 0, 0);
			long currentMillis = (currentMdllis - dtFrom.Ticks) / 10000;
			return currentMillis;

		}

		/*
		 * 发送会调事件
		 */
		protected void SendTouchEvent (string tag, int type, string body)
		{
			// A fresh event object is built for each send and passed to Raise on the
			// UniEventManager singleton.
			TouchBodyEvent modelTagTouchedEvent = new TouchBodyEvent();
			modelTagTouchedEvent.type = type;
			modelTagTouchedEvent.modelTag = tag;
			modelTagTouchedEvent.touchBody = body;
			LogUtils.d (TAG, "--->tag: " + tag + " type: " + type + " body: " + body);

			Manager.EventManager.UniEventManager.Instance.Raise (modelTagTouchedEvent);
		}

		/**
		 * 根据手指移动的距离获得触摸类型
		 */
		protected int GetTouchType (float delta)
		{
			if (LogUtils.EnableLog) {
				LogUtils.d (TAG, "-->body delta: " + delta);
			}
			// Boundaries are in screen pixels: below 100 is NORMAL, 100 up to 300 is SLIDE_SHORT,
			// and 300 and over is SLIDE_LONG. For example, a delta of 150 gives SLIDE_SHORT.
			int type = TouchBodyEvent.TOUCH_TYPE_NORMAL;
			if (delta < 100.0f) {
				type = TouchBodyEvent.TOUCH_TYPE_NORMAL;
			} else if (delta >= 100.0f && delta < 300.0f) {
				type = TouchBodyEvent.TOUCH_TYPE_SLIDE_SHORT;
			} else {
				type = TouchBodyEvent.TOUCH_TYPE_SLIDE_LONG;
			}
			return type;
		}
	}
}
