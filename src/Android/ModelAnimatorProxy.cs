/*
 * Lets Java code drive a C# model animator: Unity routes calls on the named Java interface to the
 * methods below, and each one hands the work to Loom.MakeSureRunInMainThread.
 */
using Android;
using UnityEngine;

namespace Android
{
    class ModelAnimatorProxy : AndroidJavaProxy
    {
        private ModelAnimation.ModelAnimator mAnimator;

        /// <summary>
        /// The base string names the Java interface this proxy answers for. A null animator makes
        /// both methods do nothing.
        /// </summary>
        public ModelAnimatorProxy(ModelAnimation.ModelAnimator ma) : base("com.tencent.nbf.pluginframework.bridge.avatar.ModelAnimator")
        {
            mAnimator = ma;
        }

        public void resetToIdle()
        {
            if (mAnimator != null)
            {
                Loom.MakeSureRunInMainThread(() =>
                {
                    mAnimator.ResetToIdle();
                });
            }
        }

        public void setAnimation(string animation)
        {
            if (mAnimator != null)
            {
                Loom.MakeSureRunInMainThread(() =>
                {
                    mAnimator.SetAnimation(animation, false);
                });
            }
        }
    }
}
