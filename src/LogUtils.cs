using UnityEngine;

/// <summary>
/// The app's logging front: every line goes to the engine's Debug log as "[tag] message".
/// EnableLog lets callers skip building messages they would not print.
/// </summary>
public static class LogUtils
{
    public static bool EnableLog = true;

    public static void d(object msg)
    {
        if (EnableLog) Debug.Log(msg);
    }

    public static void d(string tag, object msg)
    {
        if (EnableLog) Debug.Log(Format(tag, msg));
    }

    public static void i(object msg)
    {
        if (EnableLog) Debug.Log(msg);
    }

    public static void i(string tag, object msg)
    {
        if (EnableLog) Debug.Log(Format(tag, msg));
    }

    public static void w(object msg)
    {
        if (EnableLog) Debug.LogWarning(msg);
    }

    public static void w(string tag, object msg)
    {
        if (EnableLog) Debug.LogWarning(Format(tag, msg));
    }

    public static void e(object msg)
    {
        Debug.LogError(msg);
    }

    public static void e(string tag, object msg)
    {
        Debug.LogError(Format(tag, msg));
    }

    /// <summary>
    /// Logs the path of every GameObject of the loaded scenes, one per line, children indented.
    /// </summary>
    public static void PrintAllGameObject()
    {
        for (int s = 0; s < UnityEngine.SceneManagement.SceneManager.sceneCount; s++)
        {
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneAt(s).GetRootGameObjects())
            {
                PrintTree(root.transform, 0);
            }
        }
    }

    private static void PrintTree(Transform t, int depth)
    {
        d(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
        for (int i = 0; i < t.childCount; i++)
        {
            PrintTree(t.GetChild(i), depth + 1);
        }
    }

    private static string Format(string tag, object msg)
    {
        return "[" + tag + "] " + msg;
    }
}
