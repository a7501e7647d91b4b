/*
 * Tracks resumable HTTP GET downloads, one UnityWebRequest per ResInfo, in listRequest.
 * StartDownload builds a DownloadHandler2 for the save path, sets a Range header from its
 * DownedLength and registers the request. Update then watches each entry, broadcasts
 * "on_download_error" on failure and, once a request is done, disposes its handler and request and
 * drops the entry. StopDownload cancels a single entry, and ClearAll, also called from
 * OnApplicationQuit, disposes whatever remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;

/// <summary>
/// 下载文件管理器，采用单例模式
/// </summary>
public class DownloadFileManager2 : Singleton<DownloadFileManager2>
{
    private const string TAG = "obralin Unity--->DownloadFileManager2 ";

    /// <summary>
    /// Keyed by ResInfo; StartDownload refuses a key already present, so a resource can start again
    /// only after StopDownload, Update or ClearAll removes it.
    /// </summary>
    public Dictionary<ResInfo, UnityWebRequest> listRequest = new Dictionary<ResInfo, UnityWebRequest>();

    private DownloadFileManager2()
    {
    }

    /// <summary>
    /// 开始下载
    /// </summary>
    /// <param name="resInfo">下载资源信息</param>
    /// <param name="savePath">保存路径</param>
    /// <param name="request">webRequest</param>
    public DownloadHandler2 StartDownload(ResInfo resInfo, string savePath, out UnityWebRequest request)
    {
        // An empty URL logs an error, broadcasts "stop_download" and returns null with a null
        // request, so callers must check both.
        if (string.IsNullOrEmpty(resInfo.resUrl))
        {
            LogUtils.e("obralin Unity--->DownloadFileManager2 配置的URL为空的，请看下是不是配错了！！");
            EventDispatcher.Instance.Dispatch("stop_download");
            request = null;
            return null;
        }
        
        // A resource already in progress gives null for both outputs, with no event.
        if (listRequest.ContainsKey(resInfo))
        {
            request = null;
            return null;
        }
        LogUtils.d("obralin Unity--->DownloadFileManager2 StartDownload url = " + resInfo.resUrl + " savePath = " + savePath);
        DownloadHandler2 downloadHandler = null;
        // A throwing handler constructor is only logged; the null check below turns it into a null
        // return.
        try
        {
            downloadHandler = new DownloadHandler2(resInfo, savePath);
        }
        catch (Exception e)
        {
            LogUtils.d(TAG, "StartDownload error" + e.Message);
        }
        if (downloadHandler == null)
        {
            request = null;
            return null;
        }
        request = UnityWebRequest.Get(resInfo.resUrl);

        request.chunkedTransfer = true;
        request.disposeDownloadHandlerOnDispose = true;
        // Asks the server for bytes from DownedLength onward, e.g. 1024 gives "bytes=1024-"; the
        // request is returned unsent, since this method never calls SendWebRequest.
        request.SetRequestHeader("Range", "bytes=" + downloadHandler.DownedLength + "-");
        request.downloadHandler = downloadHandler;
        LogUtils.d("obralin Unity--->DownloadFileManager2 StartDownload request = " + request);
        listRequest.Add(resInfo, request);
        return downloadHandler;
    }

    /// <summary>
    /// 取消下载
    /// </summary>
    /// <param name="resInfo"></param>
    public void StopDownload(ResInfo resInfo)
    {
        UnityWebRequest request = null;
        // An unknown key does nothing; a known one is removed, then its handler's OnDispose runs
        // before the request is aborted and disposed.
        if (!listRequest.TryGetValue(resInfo, out request))
        {
            return;
        }

        var isRemove = listRequest.Remove(resInfo);
        LogUtils.d("obralin Unity--->DownloadFileManager2 ==isRemove==>" + isRemove + ", url===>" + resInfo.resUrl);
        (request.downloadHandler as DownloadHandler2).OnDispose();
        request.Abort();
        request.Dispose();
    }

    /// <summary>
    /// 每帧执行
    /// </summary>
    void Update()
    {
        try
        {
            // Finished keys are removed after the loop, because removing from a Dictionary while
            // enumerating it throws.
            var removePath = new List<ResInfo>();
            foreach (var keyValue in listRequest)
            {
                UnityWebRequest request = null;
                ResInfo resInfo = null;
                request = keyValue.Value;
                resInfo = keyValue.Key;
                try
                {
                    if (request != null)
                    {
                        // A failed request raises "on_download_error" with its response code; a
                        // failed UnityWebRequest also reports isDone, so the block below cleans it
                        // up in the same pass.
                        if (request.isNetworkError || request.isHttpError)
                        {
                            LogUtils.d(TAG, "-------isNetworkError or isHttpError--1111-----" + request.error + ", request.responseCode-->" + request.responseCode);
                            EventDispatcher.Instance.Dispatch("on_download_error", request.responseCode);
                        }
                        if (request.isDone)
                        {
                            LogUtils.d("obralin Unity--->DownloadFileManager2 request.responseCode--->" + request.responseCode);
                            DownloadHandler2 downloadHandler = request.downloadHandler as DownloadHandler2;
                            if (downloadHandler != null)
                            {
                                downloadHandler.OnDispose();
                                // With disposeDownloadHandlerOnDispose set, the request's Dispose
                                // would dispose an attached handler again; detaching it after
                                // OnDispose avoids that.
                                request.downloadHandler = null;
                            }
                            request.Abort();
                            request.Dispose();
                            //移除这个下载地址
                            removePath.Add(resInfo);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogUtils.d(TAG,  resInfo + "===download error-->" + e.Message);
                }
            }
            //移除已完成的下载
            try
            {
                for (int i = 0; i < removePath.Count; i++)
                {
                    listRequest.Remove(removePath[i]);
                }
                removePath.Clear();
            }
            catch (Exception e)
            {
                LogUtils.d(TAG,  "===download error33333-->" + e.Message);
            }
        }
        catch (Exception e)
        {
            LogUtils.d(TAG,  "===download error4444-->" + e.Message);
        }
    }

    void OnGUIxx()
    {
        if (GUI.Button(new Rect(900, 1000, 200, 100), "Dance"))
        {
            LogUtils.d(TAG, "UniConfig.ANDROID_ZIP_PATH--->" + UniConfig.ANDROID_ZIP_PATH);
        }
        if (GUI.Button(new Rect(900, 1100, 200, 100), "Talk"))
        {
            DeleteFolder(UniConfig.ANDROID_ZIP_PATH);
        }

    }

    /// <summary>
    /// 删除文件夹及其子目录
    /// </summary>
    /// <param name="dir">要删除的文件夹</param>
    static void DeleteFolder(string dir)
    {
        // Empties dir but keeps dir itself; each failing entry is logged and the loop moves on.
        foreach (string d in System.IO.Directory.GetFileSystemEntries(dir))
        {
            if (System.IO.File.Exists(d))//若文件
            {
                try
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(d);
                    // File.Delete fails on read-only files, so that flag, detected in the
                    // attributes' string form, is cleared first.
                    if (fi.Attributes.ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1)
                        fi.Attributes = System.IO.FileAttributes.Normal;

                    System.IO.File.Delete(d);//直接删掉
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
            else//若文件夹
            {
                try
                {
                    System.IO.DirectoryInfo d1 = new System.IO.DirectoryInfo(d);
                    // Recursion happens only when the subfolder holds files directly; the
                    // non-recursive Directory.Delete throws on any folder still not empty, and the
                    // catch logs it.
                    if (d1.GetFiles().Length != 0)//若存在有文件
                    {
                        DeleteFolder(d1.FullName);
                    }
                    System.IO.Directory.Delete(d);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        ClearAll();
    }

    public void ClearAll()
    {
        // Entries are disposed while iterating and the table is cleared only afterwards, since
        // changing a Dictionary during enumeration throws.
        foreach (var resInfo in listRequest.Keys)
        {
            (listRequest[resInfo].downloadHandler as DownloadHandler2).OnDispose();
            listRequest[resInfo].Dispose();
        }
        listRequest.Clear();
    }
}
