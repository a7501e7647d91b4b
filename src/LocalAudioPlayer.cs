/*
 * Lua-callable singleton that loads a clip with Resources.Load and plays it on an AudioSource
 * attached to a named GameObject, which Awake finds or creates. After the clip's length it invokes
 * the callback and then, only if no newer Play has started, stops and unloads the clip.
 */
using System.Collections;
using UnityEngine;
using XLua;



[LuaCallCSharp]
public class LocalAudioPlayer : Singleton<LocalAudioPlayer>
{
    private const string TAG = "dev1 unity-->LocalAudioPlayer";

    private AudioSource m_as;

    /// <summary>
    /// Incremented on each play. A finishing coroutine unloads the clip only if its id is still the
    /// latest.
    /// </summary>
    private int m_playId;

    private LocalAudioPlayer()
    {
       
    }

    private void Awake()
    {
        GameObject go = GameObject.Find("LocalAudioPlayerGameObject");
        if(go == null)
        {
            go = new GameObject("LocalAudioPlayerGameObject");
        }
        m_as = go.GetComponent<AudioSource>();
        if (m_as == null)
        {
            m_as = go.AddComponent<AudioSource>();
        }
    }


    public delegate void OnAudioComplete(AudioClip audioClip);
  

    public void Play(string path, OnAudioComplete callback)
    {
        LogUtils.i(TAG, "path = "+path);
        if (m_as==null)
        {
            // Falls back to an AudioSource on this component's own GameObject.
            m_as = GetComponent<AudioSource>();
        }
        m_as.clip = (AudioClip)Resources.Load(path);
        AudioClip audioClip = m_as.clip;

        StartCoroutine(StartPlay(audioClip, callback));
    }

    IEnumerator StartPlay(AudioClip clip, OnAudioComplete callback)
    {
        int playId = ++m_playId;
        m_as.mute = false;
        m_as.loop = false;
        m_as.Play();
        // Waits the clip length plus 0.1 s so the callback comes after playback ends. A second
        // Play call before that resets the clip, and the earlier coroutine then leaves the newer
        // clip playing.
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(clip.length+0.1f);
        if (callback != null)
            callback(clip);

        // Only the most recent play unloads the clip, so an older coroutine finishing does not cut
        // off newer audio.
        if (playId == m_playId)
        {
            LogUtils.i(TAG,"play local mp3 finish and unload");
            Stop();
        }
    }

    /// <summary>
    /// Stops playback, unloads the clip asset and clears it. Does nothing when there is no source
    /// or clip.
    /// </summary>
    public void Stop()
    {
        LogUtils.i(TAG, "stop local mp3 player");
        if (m_as && (m_as.clip != null))
        {
            m_as.Stop();
            Resources.UnloadAsset(m_as.clip);
            m_as.clip = null;
        }
    }
    
}
