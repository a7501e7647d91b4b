/// <summary>
/// Life state of a speech-action task. STOP is 0, so a new task (whose state field is left at
/// its default) counts as stopped until it is started.
/// </summary>
public enum SATASK_STATE
{
    SATASK_STATE_STOP = 0,
    SATASK_STATE_PAUSED,
    SATASK_STATE_RUNNING,
    SATASK_STATE_START,
    SATASK_STATE_RESUME
}
