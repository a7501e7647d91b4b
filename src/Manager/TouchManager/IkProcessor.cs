/*
 * Makes the Animator look at lookAtObj, which follows the finger. A press above world y 0.5 places
 * the target and sets mIsNeedActive, drags move it through lookAtObjImplAndroid, and release
 * clears the flag. Update ramps mIkTime up or down from that flag, and OnAnimatorIK turns mIkTime
 * into the look-at weight, so the head eases in and out. Positions are read from
 * Input.mousePosition, not from the Touch array.
 */
using UnityEngine;
using System.Collections;
using XLua;

namespace Manager.TouchManager
{
	public class IkProcessor : MonoBehaviour, TouchProcessor.ITouchEventListener
	{
		public const string TAG = "IkProcessor";
		public Transform lookAtObj;
		private Animator avatar;
		public bool ikActive = false;
		private bool isMouseDrag = false;
		private Vector3 inputPosition;
		private Vector3 mouseScreenPosition = new Vector3();
		private int dragIndex = 0;
		private float mIkTime = 0f;
		/// <summary>
		/// The ramp rate is 3² × 0.5 = 4.5 per second, so mIkTime goes from 0 to 1 in about 0.22 s.
		/// </summary>
		private const float mIkSpeed = 3.0f;              


		private Vector3 mOldPosition = new Vector3 ();

		private int rotateSpeed = 90;

		private GameObject mObjSelf;

		private bool mIsNeedActive = false;

		private Vector3 origLookAtObjPos = new Vector3 ();

		void Update ()
		{
			if (mIsNeedActive) {
				mIkTime += Time.deltaTime * Mathf.Pow (mIkSpeed, 2f) * 0.5f;
			} else {
				mIkTime -= Time.deltaTime * Mathf.Pow (mIkSpeed, 2f) * 0.5f;
			}
			if (mIkTime > 1.0f)
				mIkTime = 1.0f;
			// IK is switched off only once the fade-out has passed zero, so the look-at weight
			// reaches zero before ikActive clears.
			if (mIkTime < 0.0f && !mIsNeedActive) {
				ikActive = false;
				mIkTime = 0.0f;
			}
				


		}


		void Awake ()
		{
			ikActive = false;
			mouseScreenPosition = new Vector3 ();

			mObjSelf = this.gameObject;
		}

		void Start ()
		{
			avatar = GetComponent<Animator> ();
			TouchProcessor touchProcessor = this.GetComponent<TouchProcessor> ();
			if (touchProcessor != null) {
				touchProcessor.AddListener (TouchProcessor.PRIORITY_NORMAL, this);
			}
		}

		void OnDestroy ()
		{
			TouchProcessor touchProcessor = this.GetComponent<TouchProcessor> ();
			if (touchProcessor != null) {
				touchProcessor.RemoveListener (this);
			}
		}

		// OnAnimatorIK单元函数：Unity多态性动画功能的专门事件处理函数，本身也是一个扩展的功能性多态函式
		void OnAnimatorIK (int layerIndex)
		{
			if (avatar == null) {
				return;
			}


			if (ikActive) {

				// Lerp clamps mIkTime to 0..1, so the weight equals the ramp value. The look-at
				// uses body 0.1, head 0.4, eyes 1.0 and clamp 0.
				float ikWeight = Mathf.Lerp (0.0f, 1.0f, mIkTime);

					avatar.SetLookAtWeight (ikWeight, 0.1f, 0.4f, 1f, 0.0f);
				if (lookAtObj != null) {
					avatar.SetLookAtPosition (lookAtObj.position);

				}
			}

		}

		private bool ProcessTouchEvent (Touch[] touches)
		{
			// This is captured before the touch changes isMouseDrag. A press that starts a drag
			// returns the earlier state, while moves and the release ending a drag return true.
			bool isProcessed = isMouseDrag;

			if (touches[0].phase == TouchPhase.Began) {

				if (lookAtObj != null) {

					isMouseDrag = true;
					mouseScreenPosition.x = Input.mousePosition.x;
					mouseScreenPosition.y = Input.mousePosition.y;
					// The target's local z serves as the screen-to-world depth, and the result
					// keeps that z so the target stays in its plane.
					mouseScreenPosition.z = lookAtObj.transform.localPosition.z;
					inputPosition = Camera.main.ScreenToWorldPoint (mouseScreenPosition);
					Vector3 newPostion = inputPosition;
					newPostion.z = lookAtObj.transform.localPosition.z;
					if (newPostion.y > 0.5) {
						lookAtObj.transform.localPosition = newPostion;			
						ikActive = true;
						mIsNeedActive = true;
					}
				}
				mOldPosition = inputPosition;


			}

			if (isMouseDrag) {
					if (touches[0].phase == TouchPhase.Moved || touches[0].phase == TouchPhase.Stationary) {
						StartCoroutine ("lookAtObjImplAndroid");
					}

			}

			if (isMouseDrag && touches[0].phase == TouchPhase.Ended) {
				isMouseDrag = false;
				dragIndex = 0;
				mIsNeedActive = false;

				LogUtils.d ("abc debug unity rotation:" + mObjSelf.transform.rotation.y);
			}

			LogUtils.d(TAG, "OnTouchEvent isProcessed " + isProcessed);
			return isProcessed;
		}

		IEnumerator lookAtObjImplAndroid ()
		{

			// The body runs entirely inside the StartCoroutine call, since it yields only at the
			// end. Calls with dragIndex 0 to 5 are skipped, so the target follows only from the
			// seventh moved frame of each drag.
			if (dragIndex++ > 5) {
				ikActive = true;
				Vector3 vecNoZ = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, lookAtObj.transform.localPosition.z);
				Vector3 currentPosition = Camera.main.ScreenToWorldPoint (vecNoZ);
				lookAtObj.transform.localPosition = new Vector3 (currentPosition.x, currentPosition.y, lookAtObj.transform.localPosition.z);
				LogUtils.d(TAG, "currentPosition.x = " + currentPosition.x);

				if (currentPosition.y > 0.5) {
					if (origLookAtObjPos != lookAtObj.transform.localPosition) {
						origLookAtObjPos = lookAtObj.transform.localPosition;
					}

				}


			}
			yield break;

		}

		/// <summary>
		/// Raises the touch event event.
		/// </summary>
		/// <param name="touch">Touch.</param>
		public bool OnTouchEvent(Touch[] touches)
		{
			return ProcessTouchEvent (touches);
		}
	}
}
