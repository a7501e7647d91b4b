using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Hands work between threads: actions queued for the main thread run in the Update of one
/// hidden, persistent "Loom" object (delayed ones once their time on Time.time has come), and
/// background work runs on the thread pool. Initialize must be called once from the main thread.
/// </summary>
public class Loom : MonoBehaviour
{
    private const string TAG = "Loom";

    private static Loom s_instance;
    private static int s_mainThreadId = -1;

    private static readonly object s_lock = new object();
    private static readonly List<Action> s_actions = new List<Action>();
    private static readonly List<KeyValuePair<float, Action>> s_newDelayed = new List<KeyValuePair<float, Action>>();
    private readonly List<KeyValuePair<float, Action>> m_delayed = new List<KeyValuePair<float, Action>>();
    private readonly List<Action> m_running = new List<Action>();

    public static bool IsMainThread
    {
        get { return Thread.CurrentThread.ManagedThreadId == s_mainThreadId; }
    }

    public static void Initialize()
    {
        if (s_instance != null)
        {
            return;
        }
        s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        GameObject go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        s_instance = go.AddComponent<Loom>();
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (s_lock)
        {
            s_actions.Add(action);
        }
    }

    /// <summary>
    /// The delay is counted from the frame that first sees the action.
    /// </summary>
    public static void QueueOnMainThread(Action action, float delaySeconds)
    {
        if (delaySeconds <= 0f)
        {
            QueueOnMainThread(action);
            return;
        }
        lock (s_lock)
        {
            s_newDelayed.Add(new KeyValuePair<float, Action>(delaySeconds, action));
        }
    }

    /// <summary>
    /// Runs the action at once when called on the main thread, otherwise queues it there.
    /// </summary>
    public static void MakeSureRunInMainThread(Action action)
    {
        if (IsMainThread)
        {
            action();
        }
        else
        {
            QueueOnMainThread(action);
        }
    }

    public static void QueueOnThreadPool(Action<object> action, object state = null)
    {
        ThreadPool.QueueUserWorkItem(o =>
        {
            try
            {
                action(o);
            }
            catch (Exception e)
            {
                LogUtils.e(TAG, e.ToString());
            }
        }, state);
    }

    public static void RunAsync(Action action)
    {
        QueueOnThreadPool(o => action());
    }

    private void Update()
    {
        float now = Time.time;
        lock (s_lock)
        {
            m_running.AddRange(s_actions);
            s_actions.Clear();
            foreach (KeyValuePair<float, Action> item in s_newDelayed)
            {
                m_delayed.Add(new KeyValuePair<float, Action>(now + item.Key, item.Value));
            }
            s_newDelayed.Clear();
        }
        for (int i = 0; i < m_delayed.Count; i++)
        {
            if (m_delayed[i].Key <= now)
            {
                m_running.Add(m_delayed[i].Value);
                m_delayed.RemoveAt(i);
                i--;
            }
        }
        foreach (Action action in m_running)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogUtils.e(TAG, e.ToString());
            }
        }
        m_running.Clear();
    }
}
