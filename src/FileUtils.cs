using System.IO;

/// <summary>
/// File checks shared by the loaders. defaultAssetsPath (and its fallback defaultAssetsPath_bak)
/// is the host's preset asset folder, set by UASceneManager at start.
/// </summary>
public static class FileUtils
{
    public static string defaultAssetsPath = string.Empty;
    public static string defaultAssetsPath_bak = string.Empty;

    /// <summary>
    /// True when the relative path (e.g. "/tts/key") names a file or folder under either asset
    /// folder.
    /// </summary>
    public static bool isExistInAssets(string relativePath)
    {
        return ExistsUnder(defaultAssetsPath, relativePath) || ExistsUnder(defaultAssetsPath_bak, relativePath);
    }

    /// <summary>
    /// True when the resource's zip (named after the last segment of its URL) is in the zip folder.
    /// </summary>
    public static bool CheckFileIsExist(ResInfo resInfo)
    {
        return File.Exists(ZipFolder() + "/" + ZipName(resInfo));
    }

    /// <summary>
    /// Bytes already fetched of the resource: the size of its partial ".temp" file, 0 when none.
    /// </summary>
    public static float GetExistFileSize(ResInfo resInfo)
    {
        string tempPath = ZipFolder() + "/" + ZipName(resInfo) + ".temp";
        return File.Exists(tempPath) ? new FileInfo(tempPath).Length : 0f;
    }

    private static bool ExistsUnder(string root, string relativePath)
    {
        if (string.IsNullOrEmpty(root))
        {
            return false;
        }
        string path = root + relativePath;
        return File.Exists(path) || Directory.Exists(path);
    }

    private static string ZipFolder()
    {
        return UniConfig.ANDROID_ZIP_PATH.Replace('\\', '/');
    }

    private static string ZipName(ResInfo resInfo)
    {
        return resInfo.resUrl.Substring(resInfo.resUrl.LastIndexOf('/') + 1);
    }
}
