/*
 * Registers with the sibling TouchProcessor at priority PRIORITY_MAX - 1 in Start and unregisters
 * in OnDestroy. It answers every touch by asking the sibling ModelAnimator whether it is idle.
 */
using UnityEngine;
using XLua;
using ModelAnimation;

namespace Manager.TouchManager
{
	public class IdleProcessor : MonoBehaviour, TouchProcessor.ITouchEventListener
	{
		private const string TAG = "xyz Unity--->IdleProcessor ";
		private ModelAnimator _modelAnimator = null;

		// Use this for initialization

		void Awake ()
		{
			//获取模型动画控制脚本
			_modelAnimator = GetComponent<ModelAnimator>();
		}

		void Start ()
		{
			TouchProcessor touchProcessor = this.GetComponent<TouchProcessor> ();
			if (touchProcessor != null) {
				touchProcessor.AddListener (TouchProcessor.PRIORITY_MAX - 1, this);
			}
		}

		void OnDestroy ()
		{
			TouchProcessor touchProcessor = this.GetComponent<TouchProcessor> ();
			if (touchProcessor != null) {
				touchProcessor.RemoveListener (this);
			}
		}

		/// <summary>
		/// Raises the touch event event.
		/// </summary>
		/// <param name="touch">Touch.</param>
		public bool OnTouchEvent(Touch[] touch)
		{
			LogUtils.d(TAG, "---OnTouchEvent IdleProcessor");
			if (_modelAnimator != null) {
				LogUtils.d (TAG, "tag: " + _modelAnimator.modelTag + " idle: " + _modelAnimator.IsIdle ());
				// Returns true while the animator reports it is not idle. Returns false when it is
				// idle, or when Awake found no ModelAnimator.
				return !_modelAnimator.IsIdle ();
			} else {
				return false;
			}

		}
	}
}
