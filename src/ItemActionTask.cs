/*
 * Plays an item animation task through SpeechActionTaskEx, first stopping other mp3 audio, and
 * ends itself when the clip named by m_animGroupName finishes or the app pauses; Stop then returns
 * the model to idle.
 */
using UnityEngine;
using ModelAnimation;

/// <summary>
///item task.
/// </summary>
public class ItemActionTask : SpeechActionTaskEx
{

    private const string TAG = "obralin Unity--->ItemActionTask ";
    public ItemActionTask()
    {
        m_taskName = "ItemActionTask ";
        EventDispatcher.Instance.AddListener<bool>("On_app_pause", OnAppPause);
    }


    private void OnAppPause(bool flag)
    {
        LogUtils.d(TAG, "--OnAppPause--->" + flag);
        if (flag)
        {
            EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
            this.Stop(SpeechActionTask.ON_PAUSE);
        }
    }

    public override void Start(SAMsg samMsg)
    {
        EventDispatcher.Instance.Dispatch("on_stop_mp3");
        base.Start(samMsg);
    }

    protected override void OnAnimEnd(string clipName)
    {
        // Only the end of the task's own animation group stops it; other clips ending are ignored.
        if (!string.IsNullOrEmpty(m_animGroupName) && m_animGroupName.Equals(clipName))
        {
            this.Stop(SpeechActionTask.ON_ANIM_END);
        }
    }

    public override void Stop(string res)
    {
        base.Stop(res);
        // The model reset happens after base.Stop and is skipped when no model was found.
        if (m_model != null)
        {
            m_model.ResetToIdle();
            m_model.ResetItemMeshScale();
        }
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
    }

    public override void Abandon(string res)
    {
        base.Abandon(res);
        EventDispatcher.Instance.RemoveListener<bool>("On_app_pause", OnAppPause);
    }

    public override void Pause(string res)
    {
        base.Pause(res);
    }

    public override void Resume(string res)
    {
        base.Resume(res);
    }
}
