/*
 * Runs speech-and-action tasks one at a time by priority; a task is either a C# ISpeechActionTask
 * or a Java object driven through AndroidJavaObject calls. SubmitTask and ResumeTask enqueue under
 * _syslock and pulse it. The worker thread started by the constructor waits on that lock, dequeues
 * a task and hands it to Loom.QueueOnMainThread, where TaskMgrImpl starts or resumes it (pausing
 * or stopping the running task) or abandons it. The OnTask* callbacks keep runningTaskWrapper and
 * the paused list in step and resume the last paused task once nothing runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class SpeechActionTaskManager
{
    private static readonly string TAG = "abc debug unity SpeechActionTaskManager ";
    /// <summary>
    /// Monitor for the hand-off to the worker: enqueuers Pulse it after adding, and the worker
    /// Waits on it while the queue is empty.
    /// </summary>
    private static readonly object _syslock = new object();
    /// <summary>
    /// Type of this class, resolved by name; GenTaskID locks it, and GetInstance locks the same
    /// Type object.
    /// </summary>
    private static Type lockObj = Type.GetType("SpeechActionTaskManager");
    /// <summary>
    /// Last id handed out; ids start at 1 and only grow.
    /// </summary>
    private static int taskId = 0;

    /// <summary>
    /// Maps task type to priority for types 1 to 12 and 99. A new task replaces the running one
    /// when its priority is at least the running one's, so equal priority interrupts.
    /// </summary>
    private Dictionary<int, int> priorityMap; // 优先级表
    private Thread workThread;
    /// <summary>
    /// FIFO of submitted tasks. Enqueues and the worker's check-then-dequeue run inside
    /// lock(_syslock), which the Wait/Pulse hand-off depends on.
    /// </summary>
    private Queue saTaskqueue; // 等待执行任务队列
    /// <summary>
    /// Paused or displaced tasks. Entries are removed before being re-added, so each task appears
    /// once, and OnTaskStop resumes the last entry first.
    /// </summary>
    private ArrayList saPausedTaskqueue; // 暂停任务队列
    private ArrayList saHandlePausedTaskqueue;

    private static SpeechActionTaskManager mInstance;
    private ThreadStart workAction; // 工作线程
    /// <summary>
    /// Task that TaskMgrImpl last started or resumed; null when nothing runs. OnTaskPause and
    /// OnTaskStop clear it when their task's id matches, and so do the single-instance and
    /// clear-all paths.
    /// </summary>
    private object runningTaskWrapper; // 当前正在执行任务

    // 构造
    private SpeechActionTaskManager()
    {
        LogUtils.i(TAG, "SpeechActionTaskManager initialized ");
        priorityMap = new Dictionary<int, int>
        {
            {99, 99},
            {3, 90},
            {10, 85},
            {2, 80},
            {7, 80},
            {11, 80},
            {12, 80},
            {8, 90},
            {1, 75},
            {4, 75},
            {5, 75},
            {6, 70},
            {9, 75},
        };

        // The synchronized wrappers lock each single call; sequences such as check-then-dequeue
        // still need _syslock.
        saPausedTaskqueue = ArrayList.Synchronized(new ArrayList());
        saTaskqueue = Queue.Synchronized(new Queue());
        saHandlePausedTaskqueue = ArrayList.Synchronized(new ArrayList());

        // 工作线程， 负责调度任务的启动终止等工作
        workAction = () =>
        {
            LogUtils.i(TAG, "workAction is running");

            while (true)
            {
                object taskWrapper = null;
                lock (_syslock)
                {
                    // This is an if, not a while. After a wake-up the count is checked again
                    // below; if the queue is still empty, taskWrapper stays null and the null is
                    // posted, which TaskMgrImpl ignores.
                    if (saTaskqueue.Count <= 0)
                    {
                        if (LogUtils.EnableLog) LogUtils.i(TAG, "There is no task , going to sleep ");
                        // Wait releases _syslock so enqueuers can take it, and returns once a
                        // Pulse arrives and the lock is reacquired.
                        Monitor.Wait(_syslock);
                    }

                    if (saTaskqueue.Count > 0)
                    {
                        if (LogUtils.EnableLog)
                            LogUtils.i(TAG, "There some new tasks enqueued, wake up " + saTaskqueue.Count);
                        taskWrapper = saTaskqueue.Dequeue();
                    }

                    // taskWrapper is declared inside the loop, so each queued lambda captures its
                    // own task.
                    Loom.QueueOnMainThread(() => { TaskMgrImpl(taskWrapper); });
                }
            }
        };
        LogUtils.i(TAG, "workThread is going to initialized");
        workThread = new Thread(workAction);
        LogUtils.i(TAG, "workThread is going to start");
        workThread.Start();
    }

    /**
     * 生成taskId
     */
    private static int GenTaskID()
    {
        // Increments are serialized on the Type lock, so two concurrent Start calls get different
        // ids.
        lock (lockObj)
        {
            taskId++;
            return taskId;
        }
    }

    /**
     * 取得任务的SAMsg
     */
    private SAMsg GetSAMsg(object taskWrapper)
    {
        // Asks SpeechActionManager for the message that matches the task's condition. A C# task
        // supplies its saCondtion. A Java task's getCondMap entries are copied into a new
        // SACondition, and any other object queries with an empty condition. On an exception the
        // fresh SAMsg created here is returned, so the result is null only if SpeechActionManager
        // returns null.
        var sAMsg = new SAMsg();
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--GetSAMsg-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                if (task != null)
                {
                    sAMsg = SpeechActionManager.GetInstance().GetSAMsg(task.saCondtion);
                }
                else
                {
                    LogUtils.e(TAG, "--xyz--GetSAMsg-taskWrapper is null--");
                }
            }
            else
            {
                SACondition build = new SACondition();
                var task = taskWrapper as AndroidJavaObject;

                LogUtils.i(TAG + "====task is null? ====" + (task == null));

                if (task != null)
                {
                    AndroidJavaObject condMap = task.Call<AndroidJavaObject>("getCondMap");
                    AndroidJavaObject entrySet = condMap.Call<AndroidJavaObject>("entrySet");
                    AndroidJavaObject iterator = entrySet.Call<AndroidJavaObject>("iterator");
                    while (iterator.Call<bool>("hasNext"))
                    {
                        AndroidJavaObject entry = iterator.Call<AndroidJavaObject>("next");
                        AndroidJavaObject key = entry.Call<AndroidJavaObject>("getKey");
                        AndroidJavaObject value = entry.Call<AndroidJavaObject>("getValue");
                        // Keys and values are read from Java Integer objects through intValue; an
                        // entry lacking that method fails the call and ends in the catch below.
                        build.condMap.Add(key.Call<int>("intValue"), value.Call<int>("intValue"));
                    }
                }

                sAMsg = SpeechActionManager.GetInstance().GetSAMsg(build);
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "GetSAMsg e:" + e.Message);
        }

        return sAMsg;
    }

    /**
     * 启动任务
     */
    private void Start(object taskWrapper, SAMsg sAMsg)
    {
        // Each start draws a new id, so a task started twice gets two ids. The id is written
        // before Start runs, so OnTaskPause and OnTaskStop can match the task against
        // runningTaskWrapper.
        int taskId = GenTaskID();
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--Start-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                task.SetTaskId(taskId);
                task.Start(sAMsg);
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                LogUtils.i("abc debug unity ado " + ado + " sAMsg " + sAMsg);
                if (ado != null)
                {
                    ado.Set("taskId", taskId);
                    // The Java side receives the message's four strings rather than the SAMsg
                    // object.
                    ado.Call("Start", sAMsg.speechText, sAMsg.actionName, sAMsg.iconUrl, sAMsg.cardText);
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "Start e:" + e.Message);
        }
    }

    /**
     * 暂停任务
     */
    private void Pause(object taskWrapper)
    {
        // Pause, Abandon, Resume and Stop all pass an empty string as the word argument.
        string oWord = string.Empty;
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--Pause-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                task.Pause(oWord);
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                if (ado != null)
                {
                    ado.Call("Pause", oWord);
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "Pause e:" + e.Message);
        }
    }

    /**
     * 回收任务
     */
    private void Abandon(object taskWrapper)
    {
        // Used for a rejected newcomer, for a replaced single-instance task and for the clear-all
        // task itself.
        string oWord = string.Empty;
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--Abandon-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                task.Abandon(oWord);
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                if (ado != null)
                {
                    ado.Call("Abandon", oWord);
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "Abandon e:" + e.Message);
        }
    }

    /**
     * 恢复任务
     */
    private void Resume(object taskWrapper)
    {
        string oWord = string.Empty;
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--Resume-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                task.Resume(oWord);
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                if (ado != null)
                {
                    ado.Call("Resume", oWord);
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "Resume e:" + e.Message);
        }
    }

    /**
     * 终止任务
     */
    private void Stop(object taskWrapper)
    {
        // Unlike the other helpers, Stop has no try/catch, so a failing call propagates to
        // TaskMgrImpl's catch and ends that pass.
        if (taskWrapper == null)
            return;
        string oWord = string.Empty;
        if (taskWrapper is ISpeechActionTask)
        {
            LogUtils.i(TAG, "--xyz--Stop-taskWrapper is ISpeechActionTask--");
            var task = taskWrapper as ISpeechActionTask;
            task.Stop(oWord);
        }
        else
        {
            var ado = taskWrapper as AndroidJavaObject;
            if (ado != null)
            {
                ado.Call("Stop", oWord);
            }
        }
    }

    // 当前任务的类型
    public int GetCurTaskType()
    {
        // Returns 0 when nothing runs. Otherwise returns the running task's type from
        // GetTTSSpeechType, which is also 0 for unrecognised wrappers or failures.
        var result = 0;
        if (runningTaskWrapper != null)
        {
            result = GetTTSSpeechType(runningTaskWrapper);
        }

        return result;
    }

    // 当前任务
    public SpeechActionTask GetCurTask()
    {
        // Only C# SpeechActionTask instances are returned; a running Java task yields null.
        if (runningTaskWrapper is SpeechActionTask)
        {
            return runningTaskWrapper as SpeechActionTask;
        }

        return null;
    }

    // Types outside 0..99 have priority 1, as in TaskMgrImpl.
    private int GetPriority(object taskWrapper)
    {
        int type = GetTTSSpeechType(taskWrapper);
        return (type >= 0 && type <= 99) ? priorityMap[type] : 1;
    }

    private int GetTTSSpeechType(object taskWrapper)
    {
        try
        {
            // A null wrapper (no running task) reports the long-idle type.
            if (taskWrapper == null)
                return Convert.ToInt16(UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);

            if (taskWrapper is ISpeechActionTask)
            {
                // TerminalAllTask is checked first so that its taskType field is used instead of
                // GetTTSSpeechType.
                if (taskWrapper is TerminalAllTask)
                {
                    var task = taskWrapper as TerminalAllTask;
                    return task.taskType;
                }
                else
                {
                    var task = taskWrapper as ISpeechActionTask;
                    // Convert.ToInt16 throws OverflowException for enum values outside 16 bits,
                    // and the catch below turns that into 0.
                    return Convert.ToInt16(task.GetTTSSpeechType());
                }
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                if (ado != null)
                {
                    return ado.Call<int>("GetTTSSpeechType");
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "GetTTSSpeechType e:" + e.Message);
        }

        return 0;
    }

    private bool CanPause(object taskWrapper)
    {
        // In TaskMgrImpl this decides whether a displaced running task is paused and listed, or
        // stopped. Returns false for unrecognised wrappers or failures; the Java method is named
        // IsNeedPause.
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--IsNeedPause-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                return task.CanPause;
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                return ado != null && ado.Call<bool>("IsNeedPause");
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "IsNeedPause e:" + e.Message);
        }

        return false;
    }

    private bool IsSingleInstance(object taskWrapper)
    {
        // True lets TaskMgrImpl abandon an older running or paused task of the same runtime type
        // when one of these is submitted; false on failure.
        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--IsNeedPause-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                return task.IsSingleInstance;
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                return ado != null && ado.Call<bool>("IsSingleInstance");
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "IsSingleInstance e:" + e.Message);
        }

        return false;
    }

    /**
     * 取得任务的ID信息
     */
    private int GetTaskId(object taskWrapper)
    {
        // -1 marks "no id". OnTaskStop and OnTaskPause compare ids with ==, so two -1 results
        // count as a match, for example a null running task against a task whose id cannot be
        // read.
        if (taskWrapper == null)
        {
            return -1;
        }

        try
        {
            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--GetTaskId-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                return task.GetTaskId();
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                if (ado != null)
                {
                    return ado.Get<int>("taskId");
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "GetTaskId e:" + e.Message);
        }

        return -1;
    }

    /**
     * 取得任务状态
     */
    private SATASK_STATE GetTaskState(object taskWrapper)
    {
        try
        {
            if (taskWrapper == null)
            {
                return SATASK_STATE.SATASK_STATE_STOP;
            }

            if (taskWrapper is ISpeechActionTask)
            {
                LogUtils.i(TAG, "--xyz--GetTaskState-taskWrapper is ISpeechActionTask--");
                var task = taskWrapper as ISpeechActionTask;
                return task.GetSATaskState();
            }
            else
            {
                var ado = taskWrapper as AndroidJavaObject;
                if (ado != null)
                {
                    // Java reports the state as an int from 0 to 4; any other value, a null
                    // wrapper or a failure maps to STOP.
                    switch (ado.Call<int>("GetSATaskState"))
                    {
                        case 0:
                            return SATASK_STATE.SATASK_STATE_STOP;
                        case 1:
                            return SATASK_STATE.SATASK_STATE_PAUSED;
                        case 2:
                            return SATASK_STATE.SATASK_STATE_RUNNING;
                        case 3:
                            return SATASK_STATE.SATASK_STATE_START;
                        case 4:
                            return SATASK_STATE.SATASK_STATE_RESUME;
                    }
                }
            }
        }
        catch (Exception e)
        {
            if (LogUtils.EnableLog) LogUtils.e(TAG, "GetTaskState e:" + e.Message);
        }

        return SATASK_STATE.SATASK_STATE_STOP;
    }


    /// <summary>
    /// Runs on the main thread once per dequeued task. It ignores null, drops a task whose message
    /// lookup gave null, and leaves an already running task alone. It lets a single-instance task
    /// replace an older one of its type. It then starts or resumes the task if nothing runs or if
    /// its priority is at least the running task's, pausing that task when it can and stopping it
    /// otherwise; in any other case it abandons the newcomer.
    /// </summary>
    private void TaskMgrImpl(object taskWrapper)
    {
        int nPrio = -1;
        try
        {
            if (taskWrapper != null)
            {
                SAMsg sAMsg = new SAMsg();

                int ttsSpeechType = GetTTSSpeechType(taskWrapper);
                if (LogUtils.EnableLog && runningTaskWrapper != null)
                    LogUtils.i(TAG, "TaskMgrImpl runningTaskWrapper is " + runningTaskWrapper + " state " +
                                    GetTaskState(runningTaskWrapper));
                if (ttsSpeechType >= 0 && ttsSpeechType <= 99)
                {
                    // A task in the paused list keeps the non-null empty SAMsg created above and
                    // skips the lookup. ResumeTask removes tasks from the list before queueing
                    // them, so those tasks do get a fresh lookup.
                    if (!saPausedTaskqueue.Contains(taskWrapper))
                        sAMsg = GetSAMsg(taskWrapper); // SAMsg
                    // Example: a type 2 task gets 80. With a type 1 task (75) running it
                    // interrupts, while a type 6 task (70) would be abandoned.
                    nPrio = priorityMap[GetTTSSpeechType(taskWrapper)];
                }
                else
                {
                    // Types outside 0..99 skip the message lookup, so the empty SAMsg lets them
                    // through the check below.
                    nPrio = 1;
                }

                // sAMsg is null only when the lookup returned null. Such a task is neither started
                // nor abandoned; it is simply dropped.
                if (ttsSpeechType == 0 || ttsSpeechType == TerminalAllTask.TERMINAL_TASK_TYPE || sAMsg != null)
                {
                    // A task in START or RESUME state counts as running for every check below.
                    var isCurrentTaskRunning = runningTaskWrapper != null &&
                                               (GetTaskState(runningTaskWrapper) == SATASK_STATE.SATASK_STATE_RUNNING ||
                                                GetTaskState(runningTaskWrapper) == SATASK_STATE.SATASK_STATE_START ||
                                                GetTaskState(runningTaskWrapper) == SATASK_STATE.SATASK_STATE_RESUME);

                    LogUtils.i(TAG, "TaskMgrImpl newTask type=" + GetTTSSpeechType(taskWrapper) + " prio is " +
                                    nPrio + " runningTaskWrapper type=" +
                                    GetTTSSpeechType(runningTaskWrapper) + " prio(current task) is " +
                                    GetPriority(runningTaskWrapper));

                    // Resubmitting the running object changes nothing except dropping a stale
                    // paused-list entry.
                    if (isCurrentTaskRunning && runningTaskWrapper == taskWrapper)
                    {
                        if (LogUtils.EnableLog)
                            LogUtils.i(TAG, "current task is running and is equals to target task. just return.");
                        saPausedTaskqueue.Remove(taskWrapper);
                        return;
                    }

                    if (IsSingleInstance(taskWrapper))
                    {
                        if (LogUtils.EnableLog)
                            LogUtils.i(TAG, "target task is singleInstance. task type:" + taskWrapper.GetType());
                        // Only a running task of the same runtime type that is itself
                        // single-instance is replaced. It is abandoned and treated as not running,
                        // so the newcomer starts whatever its priority.
                        if (runningTaskWrapper != null && runningTaskWrapper.GetType() == taskWrapper.GetType() &&
                            IsSingleInstance(runningTaskWrapper))
                        {
                            if (LogUtils.EnableLog)
                                LogUtils.i(TAG,
                                    "current task is singleInstance. abandon current running task and start target task.");
                            Abandon(runningTaskWrapper);
                            runningTaskWrapper = null;
                            isCurrentTaskRunning = false;
                        }
                        else if (saPausedTaskqueue.Count > 0)
                        {
                            // Otherwise the first paused C# task of the same type that is
                            // single-instance is abandoned. The break right after Remove is
                            // needed, because changing an ArrayList during foreach makes the next
                            // MoveNext throw InvalidOperationException.
                            foreach (var task in saPausedTaskqueue)
                            {
                                if (task is ISpeechActionTask && task.GetType() == taskWrapper.GetType() &&
                                    IsSingleInstance(task))
                                {
                                    if (LogUtils.EnableLog)
                                        LogUtils.i(TAG,
                                            "current paused task is singleInstance. abandon this task and start target");
                                    Abandon(task);
                                    saPausedTaskqueue.Remove(task);
                                    break;
                                }
                            }
                        }
                    }

                    // && binds tighter than ||, so this reads as (running and nPrio >= running
                    // priority) or not running.
                    if (isCurrentTaskRunning && nPrio >= GetPriority(runningTaskWrapper) ||
                        !isCurrentTaskRunning)
                    {
                        if (LogUtils.EnableLog) LogUtils.i(TAG, "interrupt current task prio " + nPrio);
                        if (isCurrentTaskRunning)
                        {
                            if (CanPause(runningTaskWrapper))
                            {
                                Pause(runningTaskWrapper);
                                var index = saPausedTaskqueue.IndexOf(runningTaskWrapper);
                                if (index != -1)
                                {
                                    saPausedTaskqueue.RemoveAt(index);
                                }

                                // OnTaskPause, reached from Pause, has already listed the task and cleared
                                // runningTaskWrapper; only a task that did not report is listed here.
                                if (runningTaskWrapper != null) saPausedTaskqueue.Add(runningTaskWrapper);
                            }
                            else
                            {
                                // A task that cannot pause is stopped and is not added to the
                                // paused list here.
                                Stop(runningTaskWrapper);
                            }
                        }

                        // Set before Start or Resume runs, so OnTaskPause and OnTaskStop can match
                        // the new task's id against it.
                        runningTaskWrapper = taskWrapper; // 设置为new task

                        // A task already in PAUSED state is resumed with its old id; any freshly
                        // looked-up SAMsg is only logged.
                        if (GetTaskState(taskWrapper) == SATASK_STATE.SATASK_STATE_PAUSED)
                        {
                            if (LogUtils.EnableLog) LogUtils.i(TAG, "resume a new Task " + sAMsg);
                            saPausedTaskqueue.Remove(runningTaskWrapper);
                            Resume(runningTaskWrapper);
                        }
                        else if (ttsSpeechType == TerminalAllTask.TERMINAL_TASK_TYPE)
                        {
                            if (LogUtils.EnableLog) LogUtils.i(TAG, "clear all Task " + sAMsg);
                            saPausedTaskqueue.Clear();
                            saTaskqueue.Clear();
                            if (runningTaskWrapper != null)
                            {
                                Abandon(runningTaskWrapper);
                            }
                            runningTaskWrapper = null;
                        }
                        else
                        {
                            if (LogUtils.EnableLog) LogUtils.i(TAG, "start a new Task " + sAMsg);
                            Start(runningTaskWrapper, sAMsg);
                        }
                    }
                    else
                    { // 丢弃任务
                        if (LogUtils.EnableLog) LogUtils.i(TAG, "abandon a new Task " + taskWrapper);
                        // A lower-priority newcomer is abandoned rather than queued for later;
                        // this includes a task coming back through ResumeTask.
                        Abandon(taskWrapper);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception ends the pass with a log line; state changed before it stays.
            LogUtils.e(TAG, "abc debug unity SpeechActionTaskManager====>" + e.Message);
        }
    }

    // 取得SpeechActionManager单例
    public static SpeechActionTaskManager GetInstance()
    {
        // The inner check under the lock keeps two threads from building two instances, and with
        // them two worker threads.
        if (mInstance == null)
        {
            lock (Type.GetType("SpeechActionTaskManager"))
            {
                if (mInstance == null)
                {
                    mInstance = new SpeechActionTaskManager();
                }
            }
        }

        return mInstance;
    }

    // 提交任务到任务队列
    public void SubmitTask(object iSATask)
    {
        // The enqueue happens inside the delegate passed to Loom.RunAsync, not on the caller's
        // stack; ResumeTask, by contrast, enqueues directly.
        Loom.RunAsync(() =>
        {
            if (LogUtils.EnableLog) LogUtils.i(TAG, "SubmitTask = " + iSATask);
            if (iSATask == null)
            {
                return;
            }

            try
            {
                lock (_syslock)
                {
                    LogUtils.i(TAG, "SubmitTask is not null " + iSATask);
                    saTaskqueue.Enqueue(iSATask);
                    // Pulse wakes the worker if it is waiting in Monitor.Wait; the lock is
                    // released when this block ends.
                    Monitor.Pulse(_syslock);
                }
            }
            catch (Exception e)
            {
                LogUtils.e(TAG, "---submitTask--->" + e.Message);
            }
        });
    }

    // 提交继续任务到任务队列
    public void ResumeTask(object iSATask)
    {
        if (LogUtils.EnableLog) LogUtils.i(TAG, "ResumeTask " + iSATask);
        if (iSATask == null)
        {
            return;
        }

        lock (_syslock)
        {
            if (LogUtils.EnableLog) LogUtils.i(TAG, "ResumeTask is not null " + iSATask);
            // Removing the task from the paused list first makes TaskMgrImpl treat it as a new
            // arrival: it looks up a fresh SAMsg and abandons the task if it is outranked.
            saPausedTaskqueue.Remove(iSATask);
            saTaskqueue.Enqueue(iSATask);
            Monitor.Pulse(_syslock);
        }
    }

    // 任务终止时
    public void OnTaskStop(object iSATask)
    {
        if (LogUtils.EnableLog)
            LogUtils.i(TAG, " onTaskStop " + iSATask + ". paused task count:" + saPausedTaskqueue.Count);

        UniConfig.CanGoToLongIdle(true, TAG + "onTaskStop");

        // Only a stop from the running task clears runningTaskWrapper; a stop from any other task
        // just lets the resume check below run.
        if (GetTaskId(iSATask) == GetTaskId(runningTaskWrapper))
        {
            if (LogUtils.EnableLog) LogUtils.i(TAG, " onTaskStop " + iSATask + " should stop");
            runningTaskWrapper = null;
            saPausedTaskqueue.Remove(iSATask);
        }

        if (runningTaskWrapper == null && saPausedTaskqueue.Count > 0)
        {
            if (LogUtils.EnableLog)
                LogUtils.i(TAG,
                    " onTaskStop there some paused task, resume it. current paused count:" + saPausedTaskqueue.Count);
            // Resumes in LIFO order. Example: with the paused list [A, B] and running task C
            // stopping, B goes back through ResumeTask and the list becomes [A].
            var task = saPausedTaskqueue[saPausedTaskqueue.Count - 1];
            saPausedTaskqueue.RemoveAt(saPausedTaskqueue.Count - 1);

            ResumeTask(task);
        }
    }

    // 任务继续时
    public void OnTaskResume(object iSATask)
    {
        // Idle tasks leave the long-idle flag unchanged; every other task sets it false on resume.
        if ((iSATask is IdleActionTask) == false)
            UniConfig.CanGoToLongIdle(false, TAG + "onTaskResume");

        // A task still in the paused list is queued again through ResumeTask; a task that is not
        // listed is only logged.
        if (saPausedTaskqueue.Contains(iSATask))
        {
            if (LogUtils.EnableLog) LogUtils.i(TAG, " onTaskResume " + iSATask);
            ResumeTask(iSATask);
        }
        else
        {
            if (LogUtils.EnableLog) LogUtils.i(TAG, " onTaskResume nothing should resume " + iSATask);
        }
    }

    // 任务暂停时
    public void OnTaskPause(object iSATask)
    {
        if ((iSATask is IdleActionTask) == false)
            UniConfig.CanGoToLongIdle(true, TAG + "onTaskPause");

        // 当前任务暂停清空
        if (GetTaskId(iSATask) == GetTaskId(runningTaskWrapper))
        {
            // Ids are compared, not references, so a pausing task that is no longer the running
            // one leaves runningTaskWrapper alone.
            runningTaskWrapper = null;
        }

        // Removing and then adding moves the task to the end, so it is listed once and is the
        // first one OnTaskStop resumes.
        int index = saPausedTaskqueue.IndexOf(iSATask);
        if (index != -1)
        {
            saPausedTaskqueue.RemoveAt(index);
        }

        saPausedTaskqueue.Add(iSATask);
    }

    // 任务启动时
    public void OnTaskStart(object iSATask)
    {
        if (LogUtils.EnableLog) LogUtils.i(TAG, " onTaskStart " + iSATask);
        // # 启动idle
        if ((iSATask is IdleActionTask) == false)
            UniConfig.CanGoToLongIdle(false, TAG + "onTaskStart");
    }

    /**
     * 清除所有任务
     */
    public void ClearAllTasks()
    {
        LogUtils.i(TAG, "ClearAllTasks");
        // The terminal task goes through SubmitTask like any other task. It is therefore handled
        // after tasks already queued, and its TaskMgrImpl pass clears whatever was queued behind
        // it.
        TerminalAllTask task = new TerminalAllTask();

        SACondition saCondtion = new SACondition();
        saCondtion.condMap.Add(1, 0);
        task.saCondtion = saCondtion;
        task.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TERMINAL);
        SubmitTask(task);
    }
}
