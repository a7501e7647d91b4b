/*
 * Abstract base for speech-action tasks. It holds an id, a speech type, a state, a parameter map
 * and capability flags, and declares the Start, Pause, Resume, Stop and Abandon lifecycle.
 * Changing the state through SetSATaskState is what reports the task to SpeechActionTaskManager.
 */
using XLua;

/// <summary>
/// Speech action task interface.
/// </summary>
abstract public class ISpeechActionTask
{
    //TaskId
    private int taskId;
    private UniConfig.SPEECH_ACTION_TYPE tTS_SPEECH_TYPE;
    //State
    protected SATASK_STATE saTaskState;

    /// <summary>
    /// Per-task parameters; the tasks read keys such as VoiceCardInfo and intent, and Stop and
    /// Abandon in SpeechActionTask clear the whole map.
    /// </summary>
    public DictionaryExtension<string, object> paramsMap = new DictionaryExtension<string, object>();

    public abstract void Pause(string res);

    public abstract void Stop(string res);

    public abstract void Resume(string res);

    public abstract void Start(SAMsg msg);

    private bool canPause = false;

    private bool canNext = false;

    private bool isSingleInstance = false;

    public SACondition saCondtion;

    public abstract void Abandon(string res);

    protected ISpeechActionTask()
    {
    }

    public bool IsSingleInstance
    {
        set
        {
            isSingleInstance = value;
        }
        get
        {
            return isSingleInstance;
        }
    }


    public bool CanPause
    {
        set
        {
            canPause = value;
        }
        get
        {
            return canPause;
        }
    }

    public bool CanNext
    {
        set
        {
            canNext = value;
        }
        get
        {
            return canNext;
        }
    }


    public SATASK_STATE GetSATaskState()
    {
        return this.saTaskState;
    }

    /// <summary>
    /// Stores the state first, then notifies the manager for stop, pause, start and resume; any
    /// other state, such as running, is only stored and reported to no one.
    /// </summary>
    protected void SetSATaskState(SATASK_STATE state)
    {
        this.saTaskState = state;
        if (saTaskState == SATASK_STATE.SATASK_STATE_STOP)
        {
            SpeechActionTaskManager.GetInstance().OnTaskStop(this);
        }
        else if(saTaskState == SATASK_STATE.SATASK_STATE_PAUSED)
        {
            SpeechActionTaskManager.GetInstance().OnTaskPause(this);
        }
        else if (saTaskState == SATASK_STATE.SATASK_STATE_START)
        {
            //启动
            SpeechActionTaskManager.GetInstance().OnTaskStart(this);
        }
        else if(saTaskState == SATASK_STATE.SATASK_STATE_RESUME)
        {
            SpeechActionTaskManager.GetInstance().OnTaskResume(this);
        }
    }



    public UniConfig.SPEECH_ACTION_TYPE GetTTSSpeechType()
    {
        return this.tTS_SPEECH_TYPE;
    }

    public int GetTaskId()
    {
        return this.taskId;
    }

    public void setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE type)
    {
        this.tTS_SPEECH_TYPE = type;
    }

    public void SetTaskId(int id)
    {
        this.taskId = id;
    }

}
