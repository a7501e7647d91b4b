using System;
using UnityEngine.Networking;

/// <summary>
/// The URL-keyed twin of DownloadFileManager2: one request per URL in flight. Belongs to a later
/// issue.
/// </summary>
public class DownloadFileManager : Singleton<DownloadFileManager>
{
    private DownloadFileManager()
    {
    }

    public DownloadHandler StartDownload(string url, string savePath, out UnityWebRequest request)
    {
        throw new NotImplementedException();
    }

    public void StopDownload(string url)
    {
        throw new NotImplementedException();
    }
}
