/*
 * Routes string-keyed events to registered callbacks through one shared instance. Each typed
 * AddListener overload casts its callback to Delegate, and the private overload stores it or
 * combines it into one multicast delegate per key in mListeners. RemoveListener takes a callback
 * out and drops the key once nothing is left. Dispatch copies the key's invocation list and calls
 * each entry, casting it back to the Action type that matches the argument count. It catches and
 * logs exceptions per listener, so later listeners still run. Listeners and dispatchers on a key
 * must agree on its argument types.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Simple event dispatcher for unity, similar to the Flash AS3 event concepts.
/// 
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class EventDispatcher
{
    private const string TAG = "dev unity-->EventDispatcher ";

    private static readonly object m_lock = new object();
    private static EventDispatcher m_instance;

    public static EventDispatcher Instance
    {
        get
        {
            // Creation and return both happen inside the lock, so concurrent first calls still
            // produce one instance; every later read also takes the lock.
            lock (m_lock)
            {
                if (m_instance == null)
                {
                    m_instance = new EventDispatcher();
                }
                return m_instance;
            }
        }
    }

    //mapping of event to listener callbacks
    private Dictionary<string, Delegate> mListeners = new Dictionary<string, Delegate>();

    public void AddListener<T1, T2, T3, T4>(string evt, Action<T1, T2, T3, T4> callback)
    {
        AddListener(evt, (Delegate)callback);
    }

    public void AddListener<T1, T2, T3>(string evt, Action<T1, T2, T3> callback)
    {
        AddListener(evt, (Delegate)callback);
    }

    public void AddListener<T1, T2>(string evt, Action<T1, T2> callback)
    {
        AddListener(evt, (Delegate)callback);
    }

    public void AddListener<T>(string evt, Action<T> callback)
    {
        AddListener(evt, (Delegate)callback);
    }

    public void AddListener(string evt, Action callback)
    {
        AddListener(evt, (Delegate)callback);
    }

    private void AddListener(string evt, Delegate callback)
    {
        Delegate result;
        if (mListeners.TryGetValue(evt, out result))
        {
            // Delegate.Combine needs both delegates to be the same type, so adding an Action<int>
            // to a key that already holds an Action throws ArgumentException here. The same
            // callback added twice is stored twice and runs twice per dispatch.
            mListeners[evt] = Delegate.Combine(result, callback); //multicast
        }
        else
        {
            mListeners[evt] = callback;
        }
    }

    public void RemoveListener<T1, T2, T3, T4>(string evt, Action<T1, T2, T3, T4> callback)
    {
        RemoveListener(evt, (Delegate)callback);
    }

    public void RemoveListener<T1, T2, T3>(string evt, Action<T1, T2, T3> callback)
    {
        RemoveListener(evt, (Delegate)callback);
    }

    public void RemoveListener<T1, T2>(string evt, Action<T1, T2> callback)
    {
        RemoveListener(evt, (Delegate)callback);
    }

    public void RemoveListener<T>(string evt, Action<T> callback)
    {
        RemoveListener(evt, (Delegate)callback);
    }

    public void RemoveListener(string evt, Action callback)
    {
        RemoveListener(evt, (Delegate)callback);
    }

    private void RemoveListener(string evt, Delegate callback)
    {
        Delegate result;
        if (mListeners.TryGetValue(evt, out result))
        {
            // Delegate.Remove drops only the last matching occurrence and returns the list
            // unchanged if the callback was never added; a null result means nothing is left, so
            // the key is deleted.
            result = Delegate.Remove(result, callback);
            if (result == null)
            {
                mListeners.Remove(evt);
            }
            else
            {
                mListeners[evt] = result;
            }
        }
    }

    public void Dispatch<T1, T2, T3, T4>(string evt, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        // GetMethods returns a fresh array, so listeners added or removed by a callback during
        // this loop do not change which ones run in this dispatch.
        Delegate[] methods = GetMethods(evt);
        if (methods != null && methods.Length > 0)
        {
            for (int i = 0; i < methods.Length; i++)
            {
                try
                {
                    // Entries with no target object, such as delegates bound to static methods,
                    // are skipped and never called.
                    if (methods[i].Target != null)
                    {
                        ((Action<T1, T2, T3, T4>)methods[i])(arg1, arg2, arg3, arg4);
                    }
                }
                catch (Exception e)
                {
                    // A failing listener is logged and the loop moves on, including one that
                    // throws InvalidCastException because it was registered with other argument
                    // types.
                    LogError(e, evt);
                }
            }
        }
    }

    public void Dispatch<T1, T2, T3>(string evt, T1 arg1, T2 arg2, T3 arg3)
    {
        Delegate[] methods = GetMethods(evt);
        if (methods != null && methods.Length > 0)
        {
            for (int i = 0; i < methods.Length; i++)
            {
                try
                {
                    if (methods[i].Target != null)
                    {
                        ((Action<T1, T2, T3>)methods[i])(arg1, arg2, arg3);
                    }
                                          
                }
                catch (Exception e)
                {
                    LogError(e, evt);
                }
            }
        }
    }

    public void Dispatch<T1, T2>(string evt, T1 arg1, T2 arg2)
    {
        Delegate[] methods = GetMethods(evt);
        if (methods != null && methods.Length > 0)
        {
            for (int i = 0; i < methods.Length; i++)
            {
                try
                {
                    if(methods[i].Target != null)
                        ((Action<T1, T2>)methods[i])(arg1, arg2);

                }
                catch (Exception e)
                {
                    LogError(e, evt);
                }
            }
        }
    }

    public void Dispatch<T>(string evt, T arg)
    {
        Delegate[] methods = GetMethods(evt);
        if (methods != null && methods.Length > 0)
        {
            for (int i = 0; i < methods.Length; i++)
            {
                try
                {
                    if (methods[i].Target != null)
                        ((Action<T>)methods[i])(arg);

                }
                catch (Exception e)
                {
                    LogError(e, evt);
                }
            }
        }
    }

    /// <summary>
    /// For keys whose listeners take no arguments; a listener registered as Action&lt;T&gt; on the
    /// same key fails the cast and is only logged.
    /// </summary>
    public void Dispatch(string evt)
    {
        Delegate[] methods = GetMethods(evt);
        if (methods != null && methods.Length > 0)
        {
            for (int i = 0; i < methods.Length; i++)
            {
                try
                {
                    if (methods[i].Target != null)
                        ((Action)methods[i])();

                }
                catch (Exception e)
                {
                    LogError(e, evt);
                }
            }
        }
    }

    private Delegate[] GetMethods(string evt)
    {
        Delegate d;
        if (mListeners.TryGetValue(evt, out d))
        {
            return d.GetInvocationList();
        }
        else
        {
            // An unknown key yields null, which every Dispatch overload checks before looping.
            return null;
        }
    }

    private static void LogError(Exception e, string evt)
    {
        // Only the event key and the exception message are logged, not the stack trace.
        LogUtils.e(TAG, "evt-->" + evt + ",-->"+e.Message);
    }
}
