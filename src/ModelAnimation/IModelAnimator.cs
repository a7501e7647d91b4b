using UnityEngine;

namespace ModelAnimation
{
    /// <summary>
    /// What ModelAnimatorManager asks of each sub-animator it drives.
    /// </summary>
    public interface IModelAnimator
    {
        AnimationClip AddAnimationList(string[] animationList, bool isLastLoop);

        AnimationClip SetAnimationList(string[] animationList, bool isLastLoop);

        AnimationClip GetAnimationClip(string name);

        AnimationClip GetCurrent();
    }
}
