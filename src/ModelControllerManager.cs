/*
 * Fans animation commands out to every registered ModelController, keyed by tag, and reports
 * results only from the one stored under UnityDirector.TAG_MODEL_INSTANCE, called the body
 * controller here. Controllers arrive through SetSubModelController, which UnityDirector forwards
 * to. The animation and idle methods copy the current keys, call the same method on every
 * controller, and keep only the body controller's AnimationClip, which toClipInfo turns into a
 * ClipInfo through that controller's GetClipInfo. Clip start, end and event callbacks come back
 * through OnClipStart, OnClipEnd and OnClipEvent, and only body-tag calls are passed on to
 * EffectManager and C2JavaBridge. On Android and iOS a ModelControllerManagerProxy exposes these
 * calls to Java.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ModelControllerManager : MonoBehaviour
{
    private const string TAG = "ModelControllerManager";

    /// <summary>
    /// Created in Awake. Setting an existing tag replaces its controller rather than adding a
    /// second one.
    /// </summary>
    protected Dictionary<string, ModelController> mModelController;


    /// <summary>
    /// Only created on Android and iOS, so GetProxy returns null on other platforms.
    /// </summary>
    protected ModelControllerManagerProxy mProxy;

    /// <summary>
    /// One shared instance, returned whenever there is no body controller or it gives no info, so
    /// all such callers receive the same object.
    /// </summary>
    protected ClipInfo mEmptyClipInfo = new ClipInfo();

    void Awake()
    {
        mModelController = new Dictionary<string, ModelController>();
        if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mProxy = new ModelControllerManagerProxy(this);
        }
    }

    void Start()
    {
    }

    void OnDistroy()
    {
    }



    public void refresh()
    {

    }

    public void SetSubModelController(string tag, ModelController mc)
    {
        if (LogUtils.EnableLog)
        {
            LogUtils.d("ModelControllerManagerSetModel: " + tag);
        }
        mModelController[tag] = mc;
    }

    public ModelController GetSubModelController(string tag)
    {
        // Uses the dictionary indexer, so a tag that was never registered throws
        // KeyNotFoundException instead of returning null.
        return mModelController[tag];
    }

    public string GetModelId()
    {
        // Every manager reports this same fixed id; UnityDirectorProxy.GetModelProxy compares
        // against it to hand out this manager's proxy.
        return UnityDirector.TAG_MODEL;
    }


    public AndroidJavaProxy GetProxy()
    {
        return mProxy;
    }

    public ClipInfo AddAnimation(string animation, bool loop)
    {
        return AddAnimationList(new string[] { animation }, loop);
    }

    public ClipInfo SetAnimation(string animation, bool loop)
    {
        return SetAnimationList(new string[] { animation }, loop);
    }

    public ClipInfo AddAnimationList(string[] animationList, bool loop)
    {
        // Stays null when no controller is stored under the body tag, which makes toClipInfo
        // return mEmptyClipInfo.
        AnimationClip clip = null;

        // Iterates over a copy of the keys, so changes to the dictionary made while a controller
        // runs do not invalidate the enumeration. Dictionary order is unspecified, so the body
        // controller is not guaranteed to run first.
        List<string> keys = new List<string>(mModelController.Keys);
        foreach (string key in keys)
        {
            if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
            {
                clip = mModelController[key].AddAnimationList(animationList, loop);
            }
            else
            {
                mModelController[key].AddAnimationList(animationList, loop);
            }
            
        }
        return toClipInfo(clip);
    }

    public ClipInfo SetAnimationList(string[] animationList, bool loop)
    {
        AnimationClip clip = null;
        // Unlike the idle and state methods below, this runs on the other controllers even when no
        // body controller is registered.
        List<string> keys = new List<string>(mModelController.Keys);
        foreach (string key in keys)
        {
            if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
            {
                clip = mModelController[key].SetAnimationList(animationList, loop);
            }
            else
            {
                mModelController[key].SetAnimationList(animationList, loop);
            }

        }
        return toClipInfo(clip);
       
    }

    public ClipInfo GetCurrentClipInfo()
    {
        // With no body controller there is nothing to report, so the shared empty info is
        // returned.
        if (getBodyController() == null)
        {
            return mEmptyClipInfo;
        }
        return getBodyController().GetCurrentClipInfo();
    }

    public ClipInfo SetIdleAnimation(string name)
    {
        AnimationClip clip = null;
        // Without a body controller none of the controllers is updated and clip stays null.
        if (getBodyController() != null)
        {
            List<string> keys = new List<string>(mModelController.Keys);
            foreach (string key in keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    clip = mModelController[key].SetIdleAnimation(name);
                }
                else
                {
                    mModelController[key].SetIdleAnimation(name);
                }

            }
        }
        
        return toClipInfo(clip);
    }

    public bool IsIdle()
    {
        if (getBodyController() == null)
        {
            // A missing body controller counts as idle.
            return true;
        }
        return getBodyController().IsIdle();
    }

    public ClipInfo ChangeIdleAnimation(string name)
    {
        AnimationClip clip = null;
        if (getBodyController() != null)
        {
            List<string> keys = new List<string>(mModelController.Keys);
            foreach (string key in keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    // getBodyController returns the same object stored under this key, so this is
                    // the body controller's own result.
                    clip = getBodyController().ChangeIdleAnimation(name);
                }
                else
                {
                    mModelController[key].ChangeIdleAnimation(name);
                }

            }

        }
        
        return toClipInfo(clip);
    }

    public float CrossFadeToState(string state, string animationName = "")
    {
        // Stays 0 when there is no body controller; otherwise it is the body controller's
        // duration, and the other controllers' durations are dropped.
        float transitionDuration = 0;
        if (getBodyController() != null)
        {
            List<string> keys = new List<string>(mModelController.Keys);
            foreach (string key in keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    transitionDuration = getBodyController().CrossFadeToState(state, animationName);
                }
                else
                {
                    mModelController[key].CrossFadeToState(state, animationName);
                }

            }

        }
        
        return transitionDuration;
    }

    public void ResumeToState(string stateName,float reumseTime = 0f,string animationName = "")
    {
        if (getBodyController() != null)
        {
            List<string> keys = new List<string>(mModelController.Keys);
            foreach (string key in keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    getBodyController().ResumeState(stateName,reumseTime,animationName);
                }
                else
                {
                    mModelController[key].ResumeState(stateName, reumseTime, animationName);
                }

            }

        }
    }

    public void prevAnimation()
    {
        // Steps every controller, body included, with no body-controller check and no result.
        List<string> keys = new List<string>(mModelController.Keys);
        foreach (string key in keys)
        {
            mModelController[key].prevAnimation();
        }
    }

    public void nextAnimation()
    {
        List<string> keys = new List<string>(mModelController.Keys);
        foreach (string key in keys)
        {
            mModelController[key].nextAnimation();
        }
    }



    public void replayAnimation()
    {
        List<string> keys = new List<string>(mModelController.Keys);
        foreach (string key in keys)
        {
            mModelController[key].replayAnimation();
        }
    }

    public void ChangeIdlePosition()
    {
        List<string> keys = new List<string>(mModelController.Keys);
        foreach (string key in keys)
        {
            mModelController[key].ChangeIdlePosition();
        }
    }



    #region inner let

    private ModelController getBodyController()
    {
        // Returns null instead of throwing when the body tag is missing; several public methods
        // test this before doing anything.
        if (mModelController.ContainsKey(UnityDirector.TAG_MODEL_INSTANCE))
        {
            return mModelController[UnityDirector.TAG_MODEL_INSTANCE];
        }
        return null;
    }

    private ClipInfo toClipInfo(AnimationClip ac)
    {
        // The body controller, not the clip, builds the info. A null result or a missing body
        // controller both yield mEmptyClipInfo, so callers never get null back.
        if (getBodyController() != null)
        {
            ClipInfo info = getBodyController().GetClipInfo(ac);
            if (LogUtils.EnableLog && info == null) {
                LogUtils.d("ModelControllerManagerClipInfo is null in Body Controller");
            }
            return info != null ? info : mEmptyClipInfo;
        }
        return mEmptyClipInfo;
    }




    #endregion inner let
    #region 表情播放时间回调
    //为需求添加clip开始播放时间的回调
    //获得clip播放的开始时间，结束时间
    //目前只有主动画的clip播放时间回调
    internal void OnClipStart(string tag,AnimationClip te)
    {
        // Calls from other tags are dropped. The clip name goes to EffectManager and the clip
        // itself, with the fixed model id, to the Java bridge.
        if (UnityDirector.TAG_MODEL_INSTANCE.Equals(tag))
		{

            EffectManager.GetInstance().OnClipStart(te.name);

		    C2JavaBridge.GetInstance().OnClipStart(GetModelId(), te);
		}
	}


	internal void OnClipEnd(string tag, AnimationClip te)
	{
        if (UnityDirector.TAG_MODEL_INSTANCE.Equals(tag))
		{
            EffectManager.GetInstance().OnClipEnd(te.name);
		    C2JavaBridge.GetInstance().OnClipEnd(GetModelId(), te);
		}
	}

    public void OnClipEvent(string tag, AnimationClip te, string eventName)
    {
        // Events go only to the Java bridge, not to EffectManager.
        if (UnityDirector.TAG_MODEL_INSTANCE.Equals(tag))
        {
            C2JavaBridge.GetInstance().OnClipEvent(GetModelId(), te, eventName);
        }
    }
    #endregion
    public void ResetToIdle()
    {

        // Nothing is reset, effects included, when no body controller is registered.
        if (getBodyController() != null)
        {
            List<string> keys = new List<string>(mModelController.Keys);
            foreach (string key in keys)
            {
                if (key.Equals(UnityDirector.TAG_MODEL_INSTANCE))
                {
                    // 先重置动画 再 重置特效 防止特效受动画控制

                    getBodyController().ResetToIdle();
                    // EffectManager.Reset runs once, inside the body branch, however many other
                    // controllers exist.
                    EffectManager.GetInstance().Reset();
                }
                else
                {
                    mModelController[key].ResetToIdle();
                }

            }

        }
    }
}
