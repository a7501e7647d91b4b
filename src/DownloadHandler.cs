/*
 * Receives a resumable HTTP download chunk by chunk, appending each chunk to a temporary file
 * beside the target and moving that file to its final name when the transfer completes. The
 * constructor measures any leftover temporary file so the caller can request only the missing
 * range through DownedLength. ReceiveContentLength then fixes the total that GetProgress divides
 * by. OnDispose, also reached through Dispose, makes later data be refused and completion do
 * nothing, while the partial file stays on disk for a later resume.
 */
using System;
using System.IO;

/// <summary>
/// The URL-keyed twin of DownloadHandler2, used by ResLoading and ResLoadingUI through
/// DownloadFileManager: resumable download of one URL's zip into a folder. Data goes to the zip
/// name + ".temp" (its length is DownedLength, for the Range header) and the file is renamed to
/// FileName, the last segment of the URL, when complete.
/// </summary>
public class DownloadHandler : UnityEngine.Networking.DownloadHandler
{
    private const string TAG = "Unity--->DownloadHandler ";
    private const string TEMP_SUFFIX = ".temp";

    private string m_url;
    private string m_directoryPath;
    private string m_fileName;
    private string m_tempFilePath;
    private FileStream m_fileStream;
    private long m_downedLength;
    private long m_totalLength;
    private bool m_disposed;

    private Action<string, string> m_onComplete;
    private Action<float> m_onProgress;

    public DownloadHandler(string url, string savePath)
    {
        m_url = url;
        m_directoryPath = savePath.Replace('\\', '/');
        m_fileName = url.Substring(url.LastIndexOf('/') + 1);
        m_tempFilePath = m_directoryPath + "/" + m_fileName + TEMP_SUFFIX;
        if (!Directory.Exists(m_directoryPath))
        {
            Directory.CreateDirectory(m_directoryPath);
        }
        if (File.Exists(m_tempFilePath))
        {
            // The leftover length becomes the start offset of the next Range request.
            m_downedLength = new FileInfo(m_tempFilePath).Length;
        }
    }

    public long DownedLength
    {
        get { return m_downedLength; }
    }

    public string DirectoryPath
    {
        get { return m_directoryPath; }
    }

    public string FileName
    {
        get { return m_fileName; }
    }

    public void RegisteCompleteBack(Action<string, string> onComplete)
    {
        m_onComplete = onComplete;
    }

    public void RegisteProgressBack(Action<float> onProgress)
    {
        m_onProgress = onProgress;
    }

    protected override void ReceiveContentLength(int contentLength)
    {
        // contentLength covers only this response, so the bytes already saved are added: 400 saved
        // plus 600 sent gives a total of 1000.
        m_totalLength = m_downedLength + contentLength;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (m_disposed)
        {
            // Returning false makes UnityWebRequest stop the transfer.
            return false;
        }
        if (data == null || dataLength <= 0)
        {
            return true;
        }
        if (m_fileStream == null)
        {
            // The stream opens lazily on the first chunk in Append mode, so new bytes follow those
            // already saved; the file is created if it is absent.
            m_fileStream = new FileStream(m_tempFilePath, FileMode.Append, FileAccess.Write);
        }
        m_fileStream.Write(data, 0, dataLength);
        m_downedLength += dataLength;
        if (m_onProgress != null)
        {
            m_onProgress(GetProgress());
        }
        return true;
    }

    protected override void CompleteContent()
    {
        if (m_disposed)
        {
            return;
        }
        // Flushing and closing first puts every written byte on disk and releases the handle
        // before the file is moved.
        CloseStream();
        if (!File.Exists(m_tempFilePath))
        {
            LogUtils.e(TAG, "CompleteContent but no data for " + m_url);
            return;
        }
        string fullPath = m_directoryPath + "/" + m_fileName;
        // File.Move throws when the destination exists, so an older copy is deleted first.
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
        File.Move(m_tempFilePath, fullPath);
        LogUtils.d(TAG, "download complete: " + fullPath);
        if (m_onProgress != null)
        {
            m_onProgress(1f);
        }
        if (m_onComplete != null)
        {
            m_onComplete(m_url, fullPath);
        }
    }

    protected override float GetProgress()
    {
        // Until a length arrives, progress stays 0 instead of dividing by zero; otherwise 250 of
        // 1000 bytes gives 0.25.
        if (m_totalLength <= 0)
        {
            return 0f;
        }
        return (float)m_downedLength / m_totalLength;
    }

    /// <summary>
    /// Closes the temporary file, keeping what arrived, and drops the callbacks.
    /// </summary>
    public void OnDispose()
    {
        m_disposed = true;
        CloseStream();
        m_onComplete = null;
        m_onProgress = null;
    }

    public override void Dispose()
    {
        OnDispose();
    }

    private void CloseStream()
    {
        if (m_fileStream != null)
        {
            m_fileStream.Flush();
            m_fileStream.Close();
            m_fileStream = null;
        }
    }
}
