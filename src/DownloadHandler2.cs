using System;
using System.IO;

/// <summary>
/// Resumable download of one ResInfo's zip into savePath: data goes to a temporary file
/// (zip name + ".temp", whose length is DownedLength for the Range header) that is renamed to
/// FileName when complete. The zip name is the last segment of the URL, as FileUtils reads it.
/// </summary>
public class DownloadHandler2 : UnityEngine.Networking.DownloadHandler
{
    private const string TAG = "obralin Unity--->DownloadHandler2 ";
    private const string TEMP_SUFFIX = ".temp";

    private ResInfo m_resInfo;
    private string m_directoryPath;
    private string m_fileName;
    private string m_tempFilePath;
    private FileStream m_fileStream;

    /// <summary>
    /// Bytes of the zip on disk: the temporary file's length at the start, plus what arrived.
    /// </summary>
    private long m_downedLength;
    /// <summary>
    /// The whole zip's length once the answer's length is known, else the size the server gave.
    /// </summary>
    private long m_totalLength;
    /// <summary>
    /// Set when the answer cannot be the rest of this zip; its data is not written.
    /// </summary>
    private bool m_refused;
    /// <summary>
    /// Set when the server sent the whole zip although a range was asked for; the temporary file
    /// starts over.
    /// </summary>
    private bool m_restart;
    private bool m_disposed;

    private Action<ResInfo, string> m_onComplete;
    private Action<float> m_onProgress;
    private Action<ResInfo, int, int> m_onSizeProgress;

    public DownloadHandler2(ResInfo resInfo, string savePath)
    {
        m_resInfo = resInfo;
        m_directoryPath = savePath.Replace('\\', '/');
        m_fileName = resInfo.resUrl.Substring(resInfo.resUrl.LastIndexOf('/') + 1);
        m_tempFilePath = m_directoryPath + "/" + m_fileName + TEMP_SUFFIX;
        m_totalLength = resInfo.zipFileSize;

        if (!Directory.Exists(m_directoryPath))
        {
            Directory.CreateDirectory(m_directoryPath);
        }

        if (File.Exists(m_tempFilePath))
        {
            m_downedLength = new FileInfo(m_tempFilePath).Length;
            if (resInfo.zipFileSize > 0 && m_downedLength > resInfo.zipFileSize)
            {
                // Longer than the zip: not a part of it, so the download starts over.
                LogUtils.w(TAG, m_tempFilePath + " is longer than the zip (" + m_downedLength + " > " + resInfo.zipFileSize + "), start over");
                File.Delete(m_tempFilePath);
                m_downedLength = 0;
            }
            else if (resInfo.zipFileSize > 0 && m_downedLength == resInfo.zipFileSize)
            {
                // All bytes arrived earlier but the rename did not happen: the zip is complete, and
                // the caller finds it under FileName.
                LogUtils.d(TAG, m_tempFilePath + " is complete, renamed to " + m_fileName);
                MoveToFinalName();
                m_downedLength = 0;
            }
        }
        LogUtils.d(TAG, "url = " + resInfo.resUrl + ", temp = " + m_tempFilePath + ", downedLength = " + m_downedLength + ", size = " + resInfo.zipFileSize);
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

    public void RegisteCompleteBack(Action<ResInfo, string> onComplete)
    {
        m_onComplete = onComplete;
    }

    public void RegisteProgressBack(Action<float> onProgress)
    {
        m_onProgress = onProgress;
    }

    public void RegisteSizeProgressBack(Action<ResInfo, int, int> onSizeProgress)
    {
        m_onSizeProgress = onSizeProgress;
    }

    /// <summary>
    /// contentLength is what the server sends now: the rest of the zip after DownedLength, or the
    /// whole zip when the server ignored the range.
    /// </summary>
    protected override void ReceiveContentLength(int contentLength)
    {
        long size = m_resInfo.zipFileSize;
        if (size > 0 && m_downedLength > 0 && contentLength == size)
        {
            LogUtils.w(TAG, "whole zip sent for a range, start over: " + m_resInfo.resUrl);
            m_restart = true;
            m_downedLength = 0;
        }
        else if (size > 0 && m_downedLength + contentLength != size)
        {
            // An error page or another file: writing it would spoil the part already saved.
            LogUtils.e(TAG, "answer of " + contentLength + " bytes is not the rest of " + m_fileName + " (" + m_downedLength + "/" + size + ")");
            m_refused = true;
            return;
        }
        m_totalLength = m_downedLength + contentLength;
    }

    protected override bool ReceiveData(byte[] data, int dataLength)
    {
        if (m_disposed || m_refused)
        {
            return false;
        }
        if (data == null || dataLength <= 0)
        {
            return true;
        }
        if (m_fileStream == null)
        {
            m_fileStream = new FileStream(m_tempFilePath, m_restart ? FileMode.Create : FileMode.Append, FileAccess.Write);
            m_restart = false;
        }
        m_fileStream.Write(data, 0, dataLength);
        m_downedLength += dataLength;

        if (m_onProgress != null)
        {
            m_onProgress(GetProgress());
        }
        if (m_onSizeProgress != null)
        {
            m_onSizeProgress(m_resInfo, (int)m_downedLength, (int)m_totalLength);
        }
        return true;
    }

    /// <summary>
    /// The whole zip is in the temporary file: it gets its final name, then the complete callback
    /// runs with the zip's full path.
    /// </summary>
    protected override void CompleteContent()
    {
        if (m_disposed || m_refused)
        {
            return;
        }
        CloseStream();
        if (!File.Exists(m_tempFilePath))
        {
            LogUtils.e(TAG, "CompleteContent but no data for " + m_fileName);
            return;
        }
        MoveToFinalName();
        string fullPath = m_directoryPath + "/" + m_fileName;
        LogUtils.d(TAG, "download complete: " + fullPath + ", length = " + new FileInfo(fullPath).Length);
        if (m_onProgress != null)
        {
            m_onProgress(1f);
        }
        if (m_onComplete != null)
        {
            m_onComplete(m_resInfo, fullPath);
        }
    }

    protected override float GetProgress()
    {
        if (m_totalLength <= 0)
        {
            return 0f;
        }
        return (float)m_downedLength / m_totalLength;
    }

    /// <summary>
    /// Closes the temporary file, keeping what arrived for the next request's range, and drops
    /// the callbacks. Safe to call more than once.
    /// </summary>
    public void OnDispose()
    {
        m_disposed = true;
        CloseStream();
        m_onComplete = null;
        m_onProgress = null;
        m_onSizeProgress = null;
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

    private void MoveToFinalName()
    {
        string fullPath = m_directoryPath + "/" + m_fileName;
        if (File.Exists(fullPath))
        {
            File.Delete(fullPath);
        }
        File.Move(m_tempFilePath, fullPath);
    }
}
