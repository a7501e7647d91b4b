/*
 * Acts as one IModelAnimator over several sub-animators held in mModelController by string key.
 * SetSubModelAnimator registers or replaces them. AddAnimationList and SetAnimationList pass the
 * same names and loop flag to each registered animator and return the clip from the one keyed
 * UnityDirector.TAG_MODEL_INSTANCE. GetAnimationClip and GetCurrent ask only the animator keyed
 * "body". With nothing registered, the clip-returning calls return null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace ModelAnimation
{
    /// <summary>
    /// 模型动作控制管理
    /// </summary>
    public class ModelAnimatorManager : MonoBehaviour, IModelAnimator
    {
        const string MAIN_ANIMATOR_NAME = "body";
               
        /// <summary>
        /// Keyed by the name given to SetSubModelAnimator, with one animator per key.
        /// </summary>
        protected Dictionary<string, IModelAnimator> mModelController = new Dictionary<string, IModelAnimator>();    

        void Awake()
        {
 
        }

        // Use this for initialization
        void Start()
        {
        }

        void OnDistroy()
        {
        }

        //初始化module动作控制器
        public void SetSubModelAnimator(string key, IModelAnimator ma)
        {
            if (LogUtils.EnableLog) {
                LogUtils.d("SetSubModelAnimator key " + key);
            }
            // A second registration under the same key replaces the first, where Dictionary.Add
            // would throw.
            if (mModelController.ContainsKey(key))
            {
                mModelController[key] = ma;
            }
            else
            {
                mModelController.Add(key, ma);
            }
        }
        #region implement IModelAnimator


        public void AddAnimatinClipData(List<AnimationClip> list)
        {
        }


        /// <summary>
        /// 添加单个动画
        /// </summary>
        /// <param name="animationName">动作名称</param>
        /// <returns></returns>
        public AnimationClip AddAnimation(string animationName, bool loop = false)
        {
            // Wraps the name in a one-element array, so the single-clip call takes the same path
            // as the list call.
            return AddAnimationList(new string[] { animationName }, loop);
        }

        /// <summary>
        /// 附加动画列表
        /// </summary>
        /// <param name="animationNameList">动作名称列表</param>
        /// <returns></returns>
        public AnimationClip AddAnimationList(string []animationNameList, bool isLastLoop = false)
        {
            AnimationClip mainAnimationClip = null;
            // Each registered animator receives the call once, in dictionary enumeration order;
            // the result stays null when no key equals TAG_MODEL_INSTANCE.
            foreach (var key in mModelController.Keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    mainAnimationClip = mModelController[key].AddAnimationList(animationNameList, isLastLoop);
                }
                else
                {
                    mModelController[key].AddAnimationList(animationNameList, isLastLoop);
                }
            }
            return mainAnimationClip;
        }

        public AnimationClip GetAnimationClip(string name)
        {
            IModelAnimator mainAnimator = GetMainModelAnimator();
            if (mainAnimator != null)
            {
               return mainAnimator.GetAnimationClip(name);
            }
            return null;
        }
        /// <summary>
        /// 如果停止播放返回null
        /// </summary>
        /// <returns></returns>
        public AnimationClip GetCurrent()
        {
            IModelAnimator mainAnimator = GetMainModelAnimator();
            if (mainAnimator != null)
            {
                return mainAnimator.GetCurrent();
            }
            return null;
        }

        /// <summary>
        /// 设置新动作
        /// </summary>
        /// <param name="animationName"></param>
        /// <returns></returns>
        public AnimationClip SetAnimation(string animationName, bool loop = false)
        {
            // Wraps the name in a one-element list, so the single-clip call goes through
            // SetAnimationList.
            return SetAnimationList(new string[] { animationName }, loop);
        }

        /// <summary>
        /// 设置新动作队列
        /// </summary>
        /// <param name="animationNameList"></param>
        /// <returns></returns>
        public AnimationClip SetAnimationList(string []animationNameList, bool isLastLoop = false)
        {
            AnimationClip mainAnimationClip = null;
            // The same fan-out as AddAnimationList: every sub-animator receives the list, but only
            // the TAG_MODEL_INSTANCE one supplies the returned clip.
            foreach (var key in mModelController.Keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    mainAnimationClip = mModelController[key].SetAnimationList(animationNameList, isLastLoop);
                }
                else
                {
                    mModelController[key].SetAnimationList(animationNameList, isLastLoop);
                }
            }
            return mainAnimationClip;
        }
        #endregion
        public IModelAnimator GetMainModelAnimator()
        {
            // Returns null when no animator was registered under "body", which in turn makes
            // GetAnimationClip and GetCurrent return null.
            if (mModelController.ContainsKey(MAIN_ANIMATOR_NAME))
            {
                return mModelController[MAIN_ANIMATOR_NAME];
            }
            return null;
        }
    }
}
