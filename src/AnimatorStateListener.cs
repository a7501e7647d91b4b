/*
 * A StateMachineBehaviour placed on animator states that turns Unity's state entry and exit
 * callbacks into C# events, passing subscribers only the AnimatorStateInfo. Handlers are added to
 * Enter or Exit, and with no subscribers those callbacks do nothing. The update, move and IK
 * overrides only test the log flag and take no action.
 */
using UnityEngine;

/**
 * 动画状态监听
 */
public class AnimatorStateListener : StateMachineBehaviour {

	/**
     * 动画状态回调
     */
	public delegate void AnimatorStateDelegate(AnimatorStateInfo clip);

	public event AnimatorStateDelegate Enter;
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Enter != null) {
			Enter(stateInfo);
		}
	}

	public event AnimatorStateDelegate Exit;
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (Exit != null) {
			Exit(stateInfo);
		}
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (LogUtils.EnableLog) {
		}
	}

	public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (LogUtils.EnableLog) {
		}
	}

	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		if (LogUtils.EnableLog) {
		}
	}
}
