/*
 * Turns an image URL into a Texture2D, trying the cached file first and the network second, and
 * reports the result through a dispatched event instead of a return value. Each path through
 * GetCachedWWW ends in one dispatch: null for an empty URL, the cached texture, or the network
 * result from the request's completion callback. Listeners receive no URL, only the texture, whose
 * name comes from the URL's file name.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads an image by URL from its local cache or the network and sends it as a Texture2D with
/// "on_load_img_from_cache_or_www" (null when it cannot be had). The cache is a folder under the
/// app's asset folder, one file per URL named by the URL's MD5; a downloaded image is kept there.
/// </summary>
public class ImageDownloadManager
{
    private const string TAG = "Unity--->ImageDownloadManager ";
    private const string IMG_DIR = "/img";

    private static readonly object s_lock = new object();
    private static ImageDownloadManager s_instance;

    private ImageDownloadManager()
    {
    }

    /// <summary>
    /// The lock is taken on every read, not only on first creation.
    /// </summary>
    public static ImageDownloadManager Instance
    {
        get
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new ImageDownloadManager();
                }
                return s_instance;
            }
        }
    }

    public void GetCachedWWW(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            LogUtils.e(TAG, "GetCachedWWW url is empty");
            EventDispatcher.Instance.Dispatch<Texture2D>("on_load_img_from_cache_or_www", null);
            return;
        }
        string cachePath = GetCachePath(url);
        if (File.Exists(cachePath))
        {
            Texture2D cached = ToTexture(File.ReadAllBytes(cachePath), url);
            if (cached != null)
            {
                LogUtils.d(TAG, "from cache: " + url);
                EventDispatcher.Instance.Dispatch<Texture2D>("on_load_img_from_cache_or_www", cached);
                return;
            }
            // A cached file that does not decode is deleted, and the image is fetched again.
            File.Delete(cachePath);
        }

        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SendWebRequest().completed += (op) =>
        {
            Texture2D tex = null;
            if (request.isNetworkError || request.isHttpError)
            {
                LogUtils.e(TAG, "load " + url + " failed: " + request.error);
            }
            else
            {
                byte[] data = request.downloadHandler.data;
                tex = ToTexture(data, url);
                // Only data that decodes as an image is cached, so an error-free answer that is
                // not an image is never written.
                if (tex != null)
                {
                    // CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
                    File.WriteAllBytes(cachePath, data);
                    LogUtils.d(TAG, "from www: " + url + " -> " + cachePath);
                }
            }
            request.Dispose();
            EventDispatcher.Instance.Dispatch<Texture2D>("on_load_img_from_cache_or_www", tex);
        };
    }

    private static Texture2D ToTexture(byte[] data, string url)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }
        // The 2x2 size is a placeholder, because LoadImage resizes the texture to the image's own
        // size.
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(data))
        {
            LogUtils.e(TAG, "not an image: " + url);
            return null;
        }
        tex.name = Path.GetFileNameWithoutExtension(url);
        return tex;
    }

    private static string GetCachePath(string url)
    {
        // The MD5 turns any URL into a fixed-length file name, and the same URL always maps to the
        // same file.
        return UniConfig.GetAndroidAbAssetPath() + UniConfig.CACHE_DIR_PATH + IMG_DIR + "/" + Md5Utils.GetMd5(url);
    }
}
