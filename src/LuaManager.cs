/*
 * Holds one lazily created instance, whose init runs a Lua entry through LuaProcessor and then
 * queues two log lines on the main thread through Loom.
 */
using UnityEngine;
using XLua;

/// <summary>
/// lua解释环境
/// </summary>
public class LuaManager
{
    private LuaEnv luaEnv;
    private LuaManager()
    {
    }

    private static LuaManager singleton = null;
    private string TAG = UniConfig.TAG_FILTER + "LuaManager";

    private static readonly object syncObject = new object();

    public static LuaManager GetInstance()
    {
        // The outer null check skips the lock once the instance exists, and the inner check stops
        // two threads that both saw null from creating two instances.
        if (singleton == null)
        {
            lock (syncObject)
            {
                if (singleton == null)
                {
                    singleton = new LuaManager();
                }
            }
        }
        return singleton;
    }

    // Use this for initialization
    public void init()
    {
        LuaProcessor.GetInstance().Excute("xxx");

        Loom.QueueOnMainThread(() =>
        {
            LogUtils.d(TAG, "ExecLuaManager start");
            LogUtils.d(TAG, "ExecLuaManager end");
        }, 1.0f);
    }
}
