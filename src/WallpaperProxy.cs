/*
 * Handles the Java wallpaper role-change callback. The event is dispatched at once on the calling
 * thread. The cached wallpaper info is then read on the main thread and its bot id logged, or an
 * error is logged if no info is cached.
 */
using System;
using UnityEngine;

public class WallpaperProxy : AndroidJavaProxy
{

    private const string TAG = "dev-->WallpaperProxy ";
    private static Action pt;
    public WallpaperProxy() : base("com.tencent.nbf.pluginframework.bridge.wallpaper.WallpaperUnityInterface")
    {
    }

    private void changeRole()
    {
        LogUtils.i(TAG, "changeRole() from android...");
        EventDispatcher.Instance.Dispatch("on_change_role_from_android");

        Loom.QueueOnMainThread(() =>
        {
            WallpaperInfo wallpaperInfo = WallpaperCacheUtils.GetInstance().GetWallpaperInfo();

            if (wallpaperInfo == null)
            {
                LogUtils.e(TAG, "wall paper info is null....");
                return;
            }

            int botId = wallpaperInfo.botId;
            LogUtils.i(TAG, "==change role====>" + botId);
        });
    }
}
