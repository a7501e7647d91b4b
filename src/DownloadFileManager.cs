using System;
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// The URL-keyed twin of DownloadFileManager2: one request per URL in flight. The caller sends
/// the request; a finished or failed one leaves the map in Update, so the URL can be asked again.
/// </summary>
public class DownloadFileManager : Singleton<DownloadFileManager>
{
    private const string TAG = "Unity--->DownloadFileManager ";

    private Dictionary<string, UnityWebRequest> listRequest = new Dictionary<string, UnityWebRequest>();

    private DownloadFileManager()
    {
    }

    /// <summary>
    /// Null (and request null) for an empty URL, a URL already in flight or a handler that
    /// cannot be made. The request asks for the bytes after the ones already saved.
    /// </summary>
    public DownloadHandler StartDownload(string url, string savePath, out UnityWebRequest request)
    {
        request = null;
        if (string.IsNullOrEmpty(url))
        {
            LogUtils.e(TAG, "StartDownload url is empty");
            return null;
        }
        if (listRequest.ContainsKey(url))
        {
            return null;
        }
        DownloadHandler downloadHandler = null;
        try
        {
            downloadHandler = new DownloadHandler(url, savePath);
        }
        catch (Exception e)
        {
            LogUtils.e(TAG, "StartDownload error " + e.Message);
            return null;
        }
        request = UnityWebRequest.Get(url);
        request.chunkedTransfer = true;
        request.disposeDownloadHandlerOnDispose = true;
        request.SetRequestHeader("Range", "bytes=" + downloadHandler.DownedLength + "-");
        request.downloadHandler = downloadHandler;
        LogUtils.d(TAG, "StartDownload url = " + url + " savePath = " + savePath + " from " + downloadHandler.DownedLength);
        listRequest.Add(url, request);
        return downloadHandler;
    }

    public void StopDownload(string url)
    {
        UnityWebRequest request;
        if (string.IsNullOrEmpty(url) || !listRequest.TryGetValue(url, out request))
        {
            return;
        }
        listRequest.Remove(url);
        DownloadHandler downloadHandler = request.downloadHandler as DownloadHandler;
        if (downloadHandler != null)
        {
            downloadHandler.OnDispose();
        }
        request.Abort();
        request.Dispose();
    }

    void Update()
    {
        List<string> finished = null;
        foreach (KeyValuePair<string, UnityWebRequest> keyValue in listRequest)
        {
            UnityWebRequest request = keyValue.Value;
            if (request != null && request.isDone)
            {
                if (request.isNetworkError || request.isHttpError)
                {
                    LogUtils.e(TAG, keyValue.Key + " failed: " + request.error + ", responseCode = " + request.responseCode);
                }
                if (finished == null)
                {
                    finished = new List<string>();
                }
                finished.Add(keyValue.Key);
            }
        }
        if (finished != null)
        {
            foreach (string url in finished)
            {
                StopDownload(url);
            }
        }
    }

    void OnApplicationQuit()
    {
        foreach (string url in new List<string>(listRequest.Keys))
        {
            StopDownload(url);
        }
    }
}
