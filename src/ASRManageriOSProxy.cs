/*
 * Connects native iOS code to an ASRManager. SetASRManager stores the manager and hands two static
 * callbacks to the native side. When native code calls them, they start recognition or stop
 * recording on the stored manager. While no manager has been set, both callbacks do nothing.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using ASR;

public class ASRManageriOSProxy
{
    private const string TAG = "dev--unity-->ASRManageriOSProxy-->";

    private static ASRManager manager;

    //声明函数的签名
    public delegate void FunctionPointerForAsr();

    [DllImport("__Internal")]
    private static extern int setFunctionPointerForAsr(FunctionPointerForAsr start,FunctionPointerForAsr stop);

    /// <summary>
    /// Static and marked with MonoPInvokeCallback so that native code can invoke it through the
    /// delegate registered below.
    /// </summary>
    [MonoPInvokeCallback]
    public static void startAsrForiOS()
    {
        LogUtils.d(TAG, "====startAsrForiOS====");
        if (manager != null)
        {
            manager.StartAsr();
        }
    }
    [MonoPInvokeCallback]
    public static void stopAsrForiOS()
    {
        if (manager != null)
        {
            manager.StopRecord(false);
        }
    }

    public static void SetASRManager(ASR.ASRManager asrManager)
    {
        manager = asrManager;
        ASRManageriOSProxy.FunctionPointerForAsr functionPointerForAsr_startAsr = new ASRManageriOSProxy.FunctionPointerForAsr(ASRManageriOSProxy.startAsrForiOS);
        ASRManageriOSProxy.FunctionPointerForAsr functionPointerForAsr_stopAsr = new ASRManageriOSProxy.FunctionPointerForAsr(ASRManageriOSProxy.stopAsrForiOS);
        // "__Internal" resolves the native function inside the app binary itself. The start
        // delegate is passed first and the stop delegate second.
        setFunctionPointerForAsr(functionPointerForAsr_startAsr, functionPointerForAsr_stopAsr);
    }
}
