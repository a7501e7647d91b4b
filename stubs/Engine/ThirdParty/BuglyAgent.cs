// Stands in for the Bugly crash reporter SDK: nothing is uploaded; unhandled exceptions are logged.
using System;
using System.Threading.Tasks;
using UnityEngine;

public static class BuglyAgent
{
    static bool enabled;

    public static void EnableExceptionHandler()
    {
        if (enabled) return;
        enabled = true;
        AppDomain.CurrentDomain.UnhandledException += (s, e) => Debug.LogError("[Bugly] unhandled exception: " + e.ExceptionObject);
        TaskScheduler.UnobservedTaskException += (s, e) => Debug.LogError("[Bugly] unobserved task exception: " + e.Exception);
    }
}
