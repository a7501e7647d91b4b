/*
 * Drives the voice-recording overlay: a text line, circle and wave effects, a background, and an
 * Animator whose integer Fade parameter is set to 0, 1 or 2. Show turns the overlay on with the
 * wave, then calls FadeIn, which hides the circle; FadeOut hides the wave and clears the text, and
 * ShowCircle swaps the wave for the circle. HideAll runs directly, or on the on_hide_voice_effect
 * event while enabled. It turns everything off, resets Fade to 0 and dispatches events so other UI
 * can reappear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VoiceEffect : MonoBehaviour
{
    private const string TAG = "xyz---unity---VoiceEffect-->";
    [SerializeField] private Text m_text;
    [SerializeField] private GameObject m_circleEffect;
    [SerializeField] private GameObject m_waveEffect;
    [SerializeField] private GameObject m_bg;
    /// <summary>
    /// Hash of the Fade parameter, computed in Start, so it holds 0 until Start has run.
    /// </summary>
    private int m_animFade;
    [SerializeField]
    private Animator m_animator;

    void Start()
    {
        m_animFade = Animator.StringToHash("Fade");
    }

    /// <summary>
    /// Subscribed in OnEnable and removed in OnDisable, so only an enabled VoiceEffect reacts to
    /// on_hide_voice_effect.
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.AddListener("on_hide_voice_effect", OnHideEffect);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener("on_hide_voice_effect", OnHideEffect);
    }

    private void OnHideEffect()
    {
        HideAll();
    }

    public void ShowCircle()
    {
        LogUtils.d(TAG, "ShowCircle----");
        m_waveEffect.SetActive(false);
        m_circleEffect.SetActive(true);
        m_bg.SetActive(true);
    }
    public void HideWave()
    {
        LogUtils.d(TAG, "HideWave----");
        m_waveEffect.SetActive(false);
    }

    public void ShowText(string str)
    {
        // Skips the ellipsis layout when the shown text already equals str.
        if (!string.Equals(m_text.text, str))
        {
            LogUtils.d(TAG, "ShowText----" + str);
            ViewUtils.AdjustTextWithEllipsisBySize(m_text, str);
        }
    }

    public void FadeOut()
    {
        LogUtils.d(TAG, "FadeOut-----" + m_text.text);
        m_animator.SetInteger(m_animFade, 1);
        m_waveEffect.SetActive(false);
        m_text.text = string.Empty;
    }
    public void FadeIn()
    {
        LogUtils.d(TAG, "FadeIn-----");
        m_animator.SetInteger(m_animFade, 2);
        m_circleEffect.SetActive(false);
    }
    public void HideAll()
    {
        bool top = UIManager.GetInstance().HasTopPanel();
        if (!top)  //没有最上层panel,就关闭触摸事件
        {
            EventDispatcher.Instance.Dispatch("on_hide_touch", false);
        }

        LogUtils.d(TAG, "hide all-----");
        // Queued with a 0.3 argument. The silent-media toast shows only while the scene manager's
        // flag is unset, and showing it sets the flag, so it appears once per flag reset.
        Loom.QueueOnMainThread(() =>
        {
            if (!UASceneManager.self.GetSilentTipsShow())
            {
                bool isMediaSilentMode = PelneTroBridge.GetInstance().IsMediaSilentMode();
                if (isMediaSilentMode)
                {
                    LogUtils.d(TAG, "isMediaSilentMode-->true");
                    PelneTroBridge.GetInstance().showToastLong(UniConfig.MEDIA_SILENCE_TIPS);
                    UASceneManager.self.SetSilentTipsShow(true);
                }
            }
        }, 0.3f);
        EventDispatcher.Instance.Dispatch("on_record_anim_show", false);
        m_circleEffect.SetActive(false);
        m_waveEffect.SetActive(false);
        m_text.gameObject.SetActive(false);
        m_bg.SetActive(false);
        m_text.text = string.Empty;
        // Fade goes back to 0 before the animator object is deactivated.
        m_animator.SetInteger(m_animFade, 0);
        m_animator.gameObject.SetActive(false);
        // The shop button and scene UI are restored only when UniConfig.HasRolePanel is false.
        if (!UniConfig.HasRolePanel)
        {
            EventDispatcher.Instance.Dispatch("on_show_shop_btn");
            EventDispatcher.Instance.Dispatch("on_hide_scene_ui", false);
        }
    }
    public void Show()
    {
        LogUtils.d(TAG, "show record btn effect----");
        m_animator.gameObject.SetActive(true);
        m_text.gameObject.SetActive(true);
        m_waveEffect.SetActive(true);
        m_bg.SetActive(true);
        m_text.text = string.Empty;
        // FadeIn sets Fade to 2 and hides the circle, leaving the wave that was just enabled.
        FadeIn();
    }
    public void StopRecord()
    {
        EventDispatcher.Instance.Dispatch("on_click_stop_record");
    }
}
