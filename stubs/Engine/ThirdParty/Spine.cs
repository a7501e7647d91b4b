// Stands in for the Spine runtime for Unity (Spine.Unity): the skeleton data asset and the
// animation component the effect manager drives. Nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool loop;
        bool valid;
        string animationName;

        /// <summary>Builds the skeleton from the data asset; overwrite rebuilds one already built.</summary>
        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = skeletonDataAsset != null;
            animationName = null;
        }

        /// <summary>The animation played on track 0; null when none (or no skeleton) is set.</summary>
        public string AnimationName
        {
            get { return valid ? animationName : null; }
            set { if (valid) animationName = value; }
        }
    }
}
