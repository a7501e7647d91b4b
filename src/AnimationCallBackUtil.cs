/*
 * Gives Unity animation events a public method that dispatches "on_hide_voice_effect", the event
 * VoiceEffect listens for.
 */
using UnityEngine;

public class AnimationCallBackUtil : MonoBehaviour
{
    public void HideVoiceEffect()
    {
        EventDispatcher.Instance.Dispatch("on_hide_voice_effect");
    }
}
