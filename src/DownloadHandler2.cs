using System;

/// <summary>
/// Resumable download of one ResInfo's zip into savePath: data goes to a temporary file
/// (zip name + ".temp", whose length is DownedLength for the Range header) that is renamed to
/// FileName when complete. Belongs to a later issue: it needs the engine's DownloadHandler
/// receive hooks.
/// </summary>
public class DownloadHandler2 : UnityEngine.Networking.DownloadHandler
{
    public DownloadHandler2(ResInfo resInfo, string savePath)
    {
        throw new NotImplementedException();
    }

    public long DownedLength
    {
        get { throw new NotImplementedException(); }
    }

    public string DirectoryPath
    {
        get { throw new NotImplementedException(); }
    }

    public string FileName
    {
        get { throw new NotImplementedException(); }
    }

    public void RegisteCompleteBack(Action<ResInfo, string> onComplete)
    {
        throw new NotImplementedException();
    }

    public void RegisteProgressBack(Action<float> onProgress)
    {
        throw new NotImplementedException();
    }

    public void RegisteSizeProgressBack(Action<ResInfo, int, int> onSizeProgress)
    {
        throw new NotImplementedException();
    }

    public void OnDispose()
    {
        throw new NotImplementedException();
    }
}
