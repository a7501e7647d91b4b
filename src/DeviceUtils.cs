/*
 * Device helpers: a check of the GPU name against a fixed list, and one shared stopwatch that logs
 * the elapsed time of a flagged section.
 */
using UnityEngine;
using System.Diagnostics;
using debug = System.Diagnostics.Debug;


public class DeviceUtils
{
    static string TAG = "DeviceUtils";

    /// <summary>
    /// True when the graphics device name contains any of the four listed substrings; matching is
    /// case-sensitive, so "Mali-450 MP" matches and "mali-450" does not.
    /// </summary>
    public static bool isInUnShaderableList()
    {
        return SystemInfo.graphicsDeviceName.ToString().Contains("Mali-450")
        || SystemInfo.graphicsDeviceName.ToString().Contains("Mali-400")
        || SystemInfo.graphicsDeviceName.ToString().Contains("Adreno (TM) 320")
        || SystemInfo.graphicsDeviceName.ToString().Contains("PowerVR");
    }

    /// <summary>
    /// One stopwatch and one flag for the whole app, so overlapping measurements share them.
    /// </summary>
    private static Stopwatch myWatch;
    private static int watchFlag;

    /// <summary>
    /// 统计时间
    /// </summary>
    /// <param name="flag">节点标识</param>
    public static void StartWatch(int flag)
    {
        // A second StartWatch before StopWatch stops and restarts the same stopwatch without
        // resetting it, so the elapsed time keeps adding up and only the newest flag is logged.
        if (myWatch == null)
        {
            myWatch = new Stopwatch();
        }
        else
        {
            myWatch.Stop();
        }
        if (myWatch != null)
        {
            watchFlag = flag;
            LogUtils.i(TAG, UniConfig.TAG_FILTER + "StartWatch flag " + watchFlag);
            myWatch.Start();
        }
    }

    public static void StopWatch()
    {
        if (myWatch != null)
        {
            myWatch.Stop();
            long time = myWatch.ElapsedMilliseconds;
            LogUtils.i(TAG, UniConfig.TAG_FILTER + "StopWatch flag " + watchFlag + ", cost time = " + time + " ms");
            // Dropping the stopwatch makes the next StartWatch begin from zero.
            myWatch = null;
        }
    }
}
