/*
 * Static wrappers that forward UI actions to the PelneTroBridge instance. Showing and closing the
 * main frame are queued onto the main thread through Loom, the show call with an extra 0.3f
 * argument, while ReportClick calls the bridge directly.
 */
using UnityEngine;

public class BridgeUtils
{
    private const string TAG = "dev2 debug unity InitScene ";

    /// <summary>
    /// 中外台按钮的相应处理
    /// </summary>
    /// <param name="isVisble"></param>
    public static void SetOutterMainfFrameVisble(bool isVisble)
    {
        Loom.QueueOnMainThread(() =>
        {
            LogUtils.d(TAG, "SetOutterMainfFrameVisble = " + isVisble);
            PelneTroBridge.GetInstance().ShowMainFrame(isVisble);
        }, 0.3f);
    }

    public static void CloseOutterMainFrame()
    {
        Loom.QueueOnMainThread(() =>
        {
            LogUtils.d(TAG, "CloseOutterMainFrame");
            // Sets the global NEED_TO_SEND_REQ flag before asking the bridge to close the frame.
            UniConfig.NEED_TO_SEND_REQ = true;
            PelneTroBridge.GetInstance().CloseMainfFrame();
        });
    }

    /// <summary>
    /// 上报点击
    /// </summary>
    public static void ReportClick(string slot = "-1", int actionType = 100)
    {
        // Sends the fixed action code "301501" with the last page; slot defaults to "-1" and
        // actionType to 100.
        PelneTroBridge.GetInstance().reportAction(UniConfig.LAST_PAGE, "301501", string.Empty, slot, string.Empty, string.Empty, actionType, string.Empty);
    }
}
