using System;

/// <summary>
/// Loads an image by URL from its local cache or the network and sends it as a Texture2D with
/// "on_load_img_from_cache_or_www". Belongs to a later issue.
/// </summary>
public class ImageDownloadManager
{
    private static readonly object s_lock = new object();
    private static ImageDownloadManager s_instance;

    private ImageDownloadManager()
    {
    }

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
        throw new NotImplementedException();
    }
}
