using System;

/// <summary>
/// The URL-keyed twin of DownloadHandler2, used by ResLoading and ResLoadingUI through
/// DownloadFileManager: resumable download of one URL's zip into a folder. Belongs to a later
/// issue.
/// </summary>
public class DownloadHandler : UnityEngine.Networking.DownloadHandler
{
    public string DirectoryPath
    {
        get { throw new NotImplementedException(); }
    }

    public string FileName
    {
        get { throw new NotImplementedException(); }
    }

    public void RegisteCompleteBack(Action<string, string> onComplete)
    {
        throw new NotImplementedException();
    }

    public void RegisteProgressBack(Action<float> onProgress)
    {
        throw new NotImplementedException();
    }
}
