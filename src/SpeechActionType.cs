/// <summary>
/// Task types compared with SpeechActionTaskManager.GetCurTaskType. SLEEP is the long-idle type
/// (UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE), during which the avatar sleeps or idles silently.
/// </summary>
public enum SpeechActionType
{
    SLEEP = (int)UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE
}
