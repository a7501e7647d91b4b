/*
 * Routes coroutine starts and stops through one shared MonoBehaviour host and caches
 * WaitForSeconds objects by duration, so repeated waits reuse one instance. InitGlobalCoroutine
 * must run before any start or stop call, since all of them go through the stored host.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions.Comparers;

public class AssetItemCoroutineUtils
{
    public static ArrayList coroutineNameList = null;
    private static MonoBehaviour golbalScript;
    /// <summary>
    /// Keyed by duration using Unity's FloatComparer rather than the default float comparer.
    /// </summary>
    private static Dictionary<float, WaitForSeconds> mWaitForSecondsYield = new Dictionary<float, WaitForSeconds>(50, new FloatComparer());

    public static WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
    public static WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

    /// <summary>
    /// Returns the cached instance for this duration and creates and stores one only on the first
    /// request, so two calls with 0.5f return the same object.
    /// </summary>
    public static WaitForSeconds GetWaitForSeconds(float second)
    {
        WaitForSeconds waitForSeconds;
        if (!mWaitForSecondsYield.TryGetValue(second, out waitForSeconds))
        {
            waitForSeconds = new WaitForSeconds(second);
            mWaitForSecondsYield.Add(second, waitForSeconds);
        }

        return waitForSeconds;
    }

    public static void ClearWaitForSeconds()
    {
        mWaitForSecondsYield.Clear();
    }

    /// <summary>
    /// Calling this again replaces the host and discards the recorded names.
    /// </summary>
    public static void InitGlobalCoroutine(MonoBehaviour monoComponent)
    {
        golbalScript = monoComponent;
        coroutineNameList = new ArrayList();
    }

    public static Coroutine StartCoroutine(IEnumerator coroutine)
    {
        return golbalScript.StartCoroutine(coroutine);
    }

    public static Coroutine StartCoroutine(string coroutineName, object args)
    {
        // Every name-based start is recorded here; nothing in this class removes names from the
        // list.
        coroutineNameList.Add(coroutineName);
        return golbalScript.StartCoroutine(coroutineName, args);
    }

    /// <summary>
    /// Unity stops by name only the coroutines that were started by name on the same host.
    /// </summary>
    public static void StopCoroutine(string coroutineName)
    {
        golbalScript.StopCoroutine(coroutineName);
    }

    public static void StopCoroutine(IEnumerator coroutine)
    {
        golbalScript.StopCoroutine(coroutine);
    }

    public static void StopAll()
    {
        LogUtils.d("AssetItemCoroutineUtils ", "=====StopAllCoroutines=====");
        golbalScript.StopAllCoroutines();
    }


}
