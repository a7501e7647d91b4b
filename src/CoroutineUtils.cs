/*
 * Routes coroutine start and stop calls through one MonoBehaviour, and InitGlobalCoroutine must
 * set it before any of those calls. It also caches reusable yield instructions so waits don't
 * allocate each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions.Comparers;


/*
 * 协程资源类，
 * 统一管理协程操作
 * 需要协程需求的类只需通过这里就可以增加协程
 */

public class CoroutineUtils
{
    /// <summary>
    /// Holds one WaitForSeconds per requested duration, reused by GetWaitForSeconds until
    /// ClearWaitForSeconds empties it.
    /// </summary>
    private static Dictionary<float, WaitForSeconds> mWaitForSecondsYield =
        new Dictionary<float, WaitForSeconds>(50, new FloatComparer());

    public static WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
    public static WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

    /// <summary>
    /// Null until InitGlobalCoroutine creates it, and filled by the string overload of
    /// StartCoroutine.
    /// </summary>
    public static ArrayList coroutineNameList;

    private static MonoBehaviour golbalScript;

    //获取Wait
    public static WaitForSeconds GetWaitForSeconds(float second)
    {
        WaitForSeconds wfs;
        if (!mWaitForSecondsYield.TryGetValue(second, out wfs))
        {
            wfs = new WaitForSeconds(second);
            mWaitForSecondsYield.Add(second, wfs);
        }

        return wfs;
    }

    public static void ClearWaitForSeconds()
    {
        mWaitForSecondsYield.Clear();
    }

    //初始化设置提供协程的脚本
    public static void InitGlobalCoroutine(MonoBehaviour monoComponent)
    {
        golbalScript = monoComponent;
        coroutineNameList = new ArrayList();
    }

    public static Coroutine StartCoroutine(IEnumerator coroutine)
    {
        return golbalScript.StartCoroutine(coroutine);
    }

    //开始一个协同并保存
    public static Coroutine StartCoroutine(string coroutineName, object args)
    {
        // The string form starts a method found by name on golbalScript's own component, passing
        // args to it.
        coroutineNameList.Add(coroutineName);
        return golbalScript.StartCoroutine(coroutineName, args);
    }

    //停止一个协同
    public static void StopCoroutine(string coroutineName)
    {
        golbalScript.StopCoroutine(coroutineName);
    }

    //停止一个协同
    public static void StopCoroutine(IEnumerator coroutine)
    {
        golbalScript.StopCoroutine(coroutine);
    }

    //结束所有协程
    private static void StopAll()
    {
        golbalScript.StopAllCoroutines();
    }
}
