/*
 * Drives per-clip IK targets. Start groups the inspector-edited IkInfo entries by their animName
 * into ikAnimDick and resolves each entry's bone from its IK goal. Each frame, LateUpdate and
 * OnAnimatorIK look up the first clip playing on layer 0. Only entries grouped under that clip's
 * name are updated and pushed to the Animator as IK position (and optionally rotation) goals.
 * Start must run before the other two, since both read ikAnimDick.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimatorIK : MonoBehaviour
{ 
	public Animator animator = null;

    [HideInInspector]
    public List<IkInfo> infos = new List<IkInfo>();

	/// <summary>
	/// Clip name to every IkInfo with that animName; several entries may share a clip.
	/// </summary>
	private Dictionary<string, List<IkInfo>> ikAnimDick = new Dictionary<string, List<IkInfo>>();

    [Range(0, 1)]
    public float weight = 1.0f;

	/// <summary>
	/// Translates an IK goal into the humanoid bone whose transform GetIkGoalBone returns.
	/// </summary>
	private Dictionary<AvatarIKGoal, HumanBodyBones> IkGoalMap = new Dictionary<AvatarIKGoal, HumanBodyBones>()
	{
		{AvatarIKGoal.RightFoot, HumanBodyBones.RightFoot}
		,{AvatarIKGoal.RightHand, HumanBodyBones.RightHand}
		,{AvatarIKGoal.LeftFoot, HumanBodyBones.LeftFoot}
		,{AvatarIKGoal.LeftHand, HumanBodyBones.LeftHand}
	};

	// Use this for initialization
	void Start()
	{
		// Falls back to the Animator on this GameObject when none was assigned.
		if (animator == null)
			animator = GetComponent<Animator>() as Animator;

        // Entries with the same animName land in one list in inspector order.
        for(int index = 0; index < infos.Count; index ++)
        {
            if(!ikAnimDick.ContainsKey(infos[index].animName))
            {
                ikAnimDick.Add(infos[index].animName, new List<IkInfo>());
            }

            ikAnimDick[infos[index].animName].Add(infos[index]);

			// Cached so each IkInfo holds the bone its goal moves.
			infos[index].ikBone = GetIkGoalBone(animator, infos[index].avatarIK);
        }
	}
	

    void LateUpdate ()
    {
        // Only the first clip of layer 0 is considered; blended or other-layer clips are ignored.
        AnimatorClipInfo[] currentClip = animator.GetCurrentAnimatorClipInfo(0);
        // Nothing is playing yet, so there is no clip name to match.
        if(currentClip.Length == 0)
        {
            return;
        }

        AnimatorClipInfo clipInfo = currentClip [0];
        if (!ikAnimDick.ContainsKey(clipInfo.clip.name))
        {
            return;
        }

        List<IkInfo> infolist = ikAnimDick[clipInfo.clip.name];
        for (var index = 0; index < infolist.Count; index++)
        {
            infolist[index].Update();
        }
    }

    /// <summary>
    /// Unity calls this only for layers with IK Pass enabled; layerIndex is ignored and the goals
    /// are always chosen from layer 0's clip.
    /// </summary>
    void  OnAnimatorIK (int layerIndex){

        AnimatorClipInfo[] currentClip = animator.GetCurrentAnimatorClipInfo(0);
        if (currentClip.Length == 0)
        {
            return;
        }

        AnimatorClipInfo clipInfo = currentClip[0];
        if (!ikAnimDick.ContainsKey(clipInfo.clip.name))
        {
            return;
        }

        List<IkInfo> infolist = ikAnimDick[clipInfo.clip.name];
        for (int index = 0; index < infolist.Count; index ++) {
            animator.SetIKPosition(infolist[index].avatarIK, infolist[index].ikTarget.position);   // 设置IK目标点的位置
            // Effective weight is the product, e.g. entry weight 0.5 with global weight 0.8 gives
            // 0.4.
            animator.SetIKPositionWeight(infolist[index].avatarIK, infolist[index].weight * weight);    // 设置IK目标点的位置权重值
            
            // Rotation is left under animation control unless ApplyRotate is set.
            if(infolist[index].ApplyRotate)
            {
                animator.SetIKRotation(infolist[index].avatarIK, infolist[index].ikTarget.rotation);   // 设置IK目标点的旋转角度
                animator.SetIKRotationWeight(infolist[index].avatarIK, infolist[index].weight * weight); // 设置IK目标点的旋转权重值
            }
        }
    }

	/// <summary>
	/// Returns null for goals missing from IkGoalMap; otherwise asks the Animator for the mapped
	/// humanoid bone.
	/// </summary>
	public Transform GetIkGoalBone(Animator argAnim, AvatarIKGoal argEnum)
	{
		if (!IkGoalMap.ContainsKey(argEnum))
			return null;

		HumanBodyBones eBone = IkGoalMap [argEnum];
		return argAnim.GetBoneTransform (eBone);
	}
}
