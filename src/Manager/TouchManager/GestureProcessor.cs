/*
 * Turns the object this component is on, and a tagged companion object when one exists, about
 * their own up axes while a touch drags sideways, then turns both back toward zero yaw frame by
 * frame. Touches arrive through the TouchProcessor listener registered in Start. Began records the
 * world start point, each Moved or Stationary touch runs one rotation step, and Ended starts the
 * rollback, which the "avatar_rollback" event can also start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ModelAnimation;
using UnityEngine;


namespace Manager.TouchManager {
	public class GestureProcessor : MonoBehaviour, TouchProcessor.ITouchEventListener {

		public const string TAG = "GestureProcessor";

		/// <summary>
		/// Found once in Awake by tag and may be null, so every rotation of it is guarded.
		/// </summary>
		private GameObject heroBase;
		private Animator avatar;

		// 是否点击屏幕，用来确认鼠标点击在屏幕上并拖动
		private bool isMouseDrag = false;

		//当前鼠标位置
		private Vector3 inputPosition;

		//屏幕坐标
		private Vector3 mouseScreenPosition = new Vector3();
		//记录拖动产生旋转的次数
		private int dragIndex = 0;
		private float mIkTime = 0f;

		/// <summary>
		/// Degrees of yaw per world unit of horizontal finger travel.
		/// </summary>
		private int rotateSpeed = 210; // 旋转速度
		/// <summary>
		/// World point at which the last rotation was applied; the next step turns by the x
		/// distance from here.
		/// </summary>
		private Vector3 mOldPosition = new Vector3();
		private GameObject mObjSelf;

		/// <summary>
		/// Returned from ProcessTouchEvent; this class only ever assigns it false.
		/// </summary>
		private bool isProcesseed = false;

		private ModelAnimator mModelAnimator;
		
		/// <summary>
		/// Enumerator last handed to AssetItemCoroutineUtils, kept so RollBackAction can pass it to
		/// StopCoroutine before starting another.
		/// </summary>
		private IEnumerator mCoroutine;

		void Awake() {
			mObjSelf = gameObject;
			heroBase = GameObject.FindGameObjectWithTag(UniConfig.TAG_ROTATEBASE);

			EventDispatcher.Instance.AddListener("avatar_rollback", RollBackAction);
		}

		// Use this for initialization
		void Start () {
			mModelAnimator = GetComponent<ModelAnimator>();
			avatar = GetComponent<Animator>();
			TouchProcessor touchProcessor = GetComponent<TouchProcessor>();
			if(touchProcessor != null) {
				touchProcessor.AddListener(TouchProcessor.PRIORITY_MAX, this);
			}
		}

		void OnDestroy() {
			TouchProcessor touchProcessor = GetComponent<TouchProcessor>();
			if(touchProcessor != null) {
				touchProcessor.RemoveListener(this);
			}
			
			EventDispatcher.Instance.RemoveListener("avatar_rollback", RollBackAction);
		}

		private void RollBackAction() {
			if (mCoroutine != null)
			{
				AssetItemCoroutineUtils.StopCoroutine(mCoroutine);
			}
			mCoroutine = objRollBack();
			AssetItemCoroutineUtils.StartCoroutine(mCoroutine);
		}

		/// <summary>
		/// Reads only touches[0], so the array must hold at least one touch. The world point is
		/// built from the mouse position, with the main camera's z as the depth value.
		/// </summary>
		bool ProcessTouchEvent(Touch[] touches) {
			LogUtils.d(TAG, "abc debug Unity GestureProcessor ProcessTouchEvent " + touches);
			if(touches[0].phase == TouchPhase.Began) {// 鼠标按下
				isMouseDrag = true;
				mouseScreenPosition.x = Input.mousePosition.x;
				mouseScreenPosition.y = Input.mousePosition.y;
				mouseScreenPosition.z = Camera.main.transform.position.z;
				inputPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
				//停止协程，让其在启动转动
				StopCoroutine ("objRollBack");
				mOldPosition = inputPosition;
			}

			if (isMouseDrag) {// 滑动平板
				if(touches[0].phase == TouchPhase.Moved || touches[0].phase == TouchPhase.Stationary) {
					// lookAtObjImplAndroid yields at once, so each call runs its whole body
					// immediately.
					StartCoroutine ("lookAtObjImplAndroid");
				}
			}

			if (isMouseDrag && touches[0].phase == TouchPhase.Ended) {
				isProcesseed = false;
				isMouseDrag = false;
				dragIndex = 0;

				// Rollback follows only a drag that began here, because isMouseDrag starts false.
				RollBackAction();
			}
			return isProcesseed;
		}

		IEnumerator lookAtObjImplAndroid() {
			// Post-increment means the first six calls of a drag only count; rotation begins on
			// the seventh (6 before, 7 after). mOldPosition is not updated until then, so the
			// first rotation covers all travel since Began.
			if(dragIndex++ > 5) {
				// True once per drag, on the eighth call, because Ended resets dragIndex.
				if (dragIndex == 8)
                {
                    PelneTroBridge.GetInstance().reportAction(UniConfig.LAST_PAGE, "301501", string.Empty,
                        "01", "006", string.Empty, 200);
                }
				Vector3 currentPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z);
				Vector3 point = Camera.main.ScreenToWorldPoint(currentPosition);
				LogUtils.d(TAG, "currentPosition.y = " + point.y);

				// The sign comes from the x direction and the size from the x distance: 0.1 world
				// units to the right gives 210 × 0.1 = 21 degrees, and the same move to the left
				// gives -21.
				int flag = 0;
				//判断旋转的正负

				if(point.x  - mOldPosition.x > 0) {
					flag = rotateSpeed;
				} else {
					flag = -1*rotateSpeed;
				}

				//旋转当前物体
				mObjSelf.transform.RotateAround (mObjSelf.transform.position, mObjSelf.transform.up, flag * Math.Abs(mOldPosition.x - point.x));

				if (heroBase != null) { // 形象旋转
					heroBase.transform.RotateAround (heroBase.transform.position, heroBase.transform.up, flag * Math.Abs(mOldPosition.x - point.x));
				}

				mOldPosition = point;
			}
			yield break;
		}

		IEnumerator objRollBack() {
			float step = 15f; // 恢复速度 

			// The direction is chosen once from the starting yaw, which eulerAngles reports in
			// 0..360. Values between 0 and 180 step down toward 0; all others step up toward 360.
			float origRotationY = mObjSelf.transform.rotation.eulerAngles.y;
			LogUtils.d(TAG, "abc debug unity 1 step = " + step + " y = " + mObjSelf.transform.rotation.eulerAngles.y);
			// Example from yaw 100: the object steps through 85, 70, 55, 40, 25 and 10, then 10 -
			// 15 < 0.001, so it snaps by -10 to 0 and ends. From 300: 315, 330, 345, then 360,
			// which reads back near 0 or 360, and the next frame's snap ends it.
			while (true) {
				LogUtils.d(TAG, "abc debug unity 2 step = " + step + " y = " + mObjSelf.transform.rotation.eulerAngles.y + " y = " + mObjSelf.transform.rotation.y);
				// Near 0 or 360 the remaining angle is closed in one turn instead of a 15-degree
				// step. heroBase is snapped by its own yaw, not this object's.
				if (mObjSelf.transform.rotation.eulerAngles.y - step < 0.001f) {
					mObjSelf.transform.RotateAround(mObjSelf.transform.position, mObjSelf.transform.up, -Mathf.Abs(mObjSelf.transform.rotation.eulerAngles.y));
					if (heroBase != null) {
						heroBase.transform.RotateAround(heroBase.transform.position, heroBase.transform.up, -Mathf.Abs(heroBase.transform.rotation.eulerAngles.y));
					}
					yield break;
				}

				if (mObjSelf.transform.rotation.eulerAngles.y + step > 360) {
					mObjSelf.transform.RotateAround(mObjSelf.transform.position, mObjSelf.transform.up, Mathf.Abs(mObjSelf.transform.rotation.eulerAngles.y - 360));
					if (heroBase != null) {
						heroBase.transform.RotateAround(heroBase.transform.position, heroBase.transform.up, Mathf.Abs(heroBase.transform.rotation.eulerAngles.y - 360));
					}
					yield break;
				}

				//	与原来方向相反
				if ((origRotationY > 0 && origRotationY < 180) || (origRotationY < 0 && origRotationY > -180)) {
					LogUtils.d(TAG, "abc debug unity origRoatationY > 0 " + origRotationY);
					mObjSelf.transform.RotateAround(mObjSelf.transform.position, mObjSelf.transform.up, -step);
					if (heroBase != null)
					{
						heroBase.transform.RotateAround(heroBase.transform.position, heroBase.transform.up, -step);
					}
				} else {
					LogUtils.d(TAG, "abc debug unity origRoatationY <= 0 " + origRotationY);
					mObjSelf.transform.RotateAround(mObjSelf.transform.position, mObjSelf.transform.up, step);
					if (heroBase != null)
					{
						heroBase.transform.RotateAround(heroBase.transform.position, heroBase.transform.up, step);
					}
				}

				if (mModelAnimator != null && mModelAnimator.isShortIdle())
				{
					LogUtils.d(TAG, "abc debug unity isshortidle is true");
					mModelAnimator.SetAnimation("touch_turn01", false);
				}

				// One step per frame.
				yield return null;
			}
		}

		public bool OnTouchEvent(Touch[] touches)
		{
			return ProcessTouchEvent(touches);
		}

	}
}
