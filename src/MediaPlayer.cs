/*
 * Plays Voice playlists through PelneTroBridge and speech mp3 files through the GameObject's
 * AudioSource, and reports start, error and completion as URL events. A track reaches playback
 * through DelayPlay. The Delay coroutine waits, narrows the playlist to that Voice and queues
 * PlayCurrent on the thread pool; PlayCurrent records mCurrentMusicUrl and hands the URL to the
 * bridge. Completion is found either by Update, which compares this frame's IsPlaying with
 * _lastPlayStatus, or by the Android completion event setting IsAndroidPlayComplete. Either way
 * EventPlayComplete carries the finished URL, and AutoNext may then start the next entry. The
 * bridge path and the mp3 path share mCurrentMusicUrl, _lastPlayStatus and IsAndroidPlayComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using jce;
using UnityEngine;
/// <summary>
/// 音乐播放器
/// </summary>
public class MediaPlayer : MonoBehaviour {
	private const string TAG = "MediaPlayer";
    public bool IsLoop = false;
    /// <summary>
    /// Set by the on_finish_m4a_audio event, and cleared once UpdatePlayStatus has reported the
    /// completion or when a new Delay begins.
    /// </summary>
    public bool IsAndroidPlayComplete = false;

    private List<Voice> audioList = new List<Voice>();
    private AudioSource mAudioSource;
    private int mAudioIndex = 0;
    /// <summary>
    /// IsPlaying as seen on the previous poll; a change from true to false is what counts as a
    /// finished track.
    /// </summary>
    private bool _lastPlayStatus = false;
    /// <summary>
    /// 当前播放音乐的url
    /// </summary>
    private string mCurrentMusicUrl = null;
    /// <summary>
    /// PC播放mp3格式用
    /// </summary>
    private IEnumerator m_coroutine;
    public event System.Action<string> EventPlayStart;
    public event System.Action<string> EventPlayComplete;
    public event System.Action<string> EventPlayError;

    void Awake()
    {
        mAudioSource = GetComponent<AudioSource>();
        if (audioList == null) {
            audioList = new List<Voice>();
        }
    }

    void Start() {
        // The bridge's completion arrives as an EventDispatcher event as well as through polling
        // of IsPlaying.
        EventDispatcher.Instance.AddListener("on_finish_m4a_audio", OnAndroidPlayerComplete);
    }

    void Update()
    {
        UpdatePlayStatus();
    }

    void UpdatePlayStatus()
    {
        // A completion is reported only when something was playing on the previous poll; Stop
        // clears _lastPlayStatus first, so stopping does not look like a finished track.
        if (_lastPlayStatus) {
            if (!IsPlaying() || IsAndroidPlayComplete) {
                LogUtils.i("Play Complete");
                if (EventPlayComplete != null) {
                    // The URL is cleared before the event so IsStated is already false inside the
                    // handlers; with no subscriber the URL is kept.
                    string completedUrl = mCurrentMusicUrl;
                    mCurrentMusicUrl = null;
                    EventPlayComplete(completedUrl);
                }
                IsAndroidPlayComplete = false;
                // AutoNext runs after every reported completion, whether or not anyone subscribed.
                AutoNext();
            }
        }
        _lastPlayStatus = IsPlaying();
    }

    /// <summary>
    /// 获取当前播放的音乐
    /// </summary>
    /// <returns></returns>
    public string GetCurrentMusic()
    {
        // An out-of-range index, including any index into an empty list, returns null.
        if (mAudioIndex >= 0 && mAudioIndex < audioList.Count)
        {
            return audioList[mAudioIndex].url;
        }
        return null;
    }

    /// <summary>
    /// 是否在播放,播放过程中可能出现暂停等
    /// </summary>
    /// <returns></returns>
    public bool IsPlaying()
    {
        // Either output counts, so a clip on the AudioSource keeps bridge playback from being
        // polled as finished, and the other way round.
        return mAudioSource.isPlaying || PelneTroBridge.GetInstance().IsPlayingAudio();
    }

    /// <summary>
    /// 是否已经播放完成
    /// </summary>
    /// <returns></returns>
    public bool IsPlayComplete()
    {
        return IsAndroidPlayComplete;
    }

    /// <summary>
    /// 播放器已经开始，但可能已经播放完成
    /// </summary>
    /// 
    public bool IsStated()
    {
        // True from the moment PlayCurrent or LoadMusicFromUrl records a URL until a completion is
        // reported or Delay starts; it stays true after the track ends when EventPlayComplete has
        // no subscriber.
        return mCurrentMusicUrl != null;
    }

    /// <summary>
    /// 设置播放列表
    /// </summary>
    /// <param name="musicVoiceList"></param>
    public void SetAudioList(List<Voice> musicVoiceList)
    {
        if (musicVoiceList != null) {
            // The list is copied, so later changes to the caller's list do not reach the playlist;
            // a null list leaves both list and index unchanged.
            audioList = new List<Voice>(musicVoiceList);
            mAudioIndex = 0;
        }
    }

    /// <summary>
    /// 添加播放列表
    /// </summary>
    /// <param name="musicVoiceList"></param>
    public void AddAudioList(List<Voice> musicVoiceList)
    {
        if (musicVoiceList != null) {
            audioList.AddRange(musicVoiceList);
            // Appending also rewinds the index to the first entry.
            mAudioIndex = 0;
        }
    }

    void AutoNext() {
        // With 3 entries at index 2, 2 + 1 >= 3 ends the playlist unless IsLoop is set, in which
        // case PlayNext wraps to index 0.
        if (mAudioIndex +1 >= audioList.Count && IsLoop == false) {
            return;
        }
        PlayNext();
    }

    void PlayCurrent()
    {
        // 保证循环播放正确
        mAudioIndex = mAudioIndex % audioList.Count;
		LogUtils.i(TAG, "play music index is " + mAudioIndex + " url " + audioList[mAudioIndex]);
		string url = audioList[mAudioIndex].url;
		// Delay queues this method on the thread pool; when it runs off the main thread, the JNI
		// attach and detach bracket the bridge call.
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "PlayCurrent() works in a working thread, going to call AttachCurrentTrhead()");
			AndroidJNI.AttachCurrentThread();
		}
        // CanGoToLongIdle is called with false when playback starts; LoadMusicFromUrl calls it
        // with true only once an mp3 has finished.
        UniConfig.CanGoToLongIdle(false, "MediaPlayer, PlayCurrent-->" + url);
        // Recorded before the bridge call, so IsStated turns true as soon as playback is
        // requested.
        mCurrentMusicUrl = url;
        PelneTroBridge.GetInstance().PlayM4AAudio(url);
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "PlayCurrent() works in a working thread, going to call DetachCurrentTrhead()");
			AndroidJNI.DetachCurrentThread();
		}
    }

    /// <summary>
    /// 播放下一首
    /// </summary>
   public void PlayNext() {
        if (audioList.Count > 0) {
			// Wraps to 0 after the last entry whether or not IsLoop is set, and goes through
			// DelayPlay so the next Voice's delayTime applies; since that Voice already sits at
			// mAudioIndex, Delay keeps the list intact.
			mAudioIndex = (mAudioIndex + 1) % audioList.Count;
			LogUtils.i(TAG, "play music index is " + mAudioIndex + " url " + audioList[mAudioIndex]);
            DelayPlay(audioList[mAudioIndex]);
        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        // Both outputs are paused, because either one may hold the current sound.
        if (mAudioSource.isPlaying) {
			mAudioSource.Pause ();
        }
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "Pause() works in a working thread, going to call AttachCurrentTrhead()");
			AndroidJNI.AttachCurrentThread();
		}
		PelneTroBridge.GetInstance().PauseM4AAudio();
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "Pause() works in a working thread, going to call DetachCurrentThread()");
			AndroidJNI.DetachCurrentThread();
		}
    }

    /// <summary>
    /// 恢复
    /// </summary>
    public void Resume()
    {
		LogUtils.i (TAG, "MedialPlayer --- Resume ——— mAudioSource.clip is " + (mAudioSource.clip == null ? "null" : "not null"));
		if (mAudioSource.clip) {
			LogUtils.i (TAG, "mAudioSource.clip.name--->" + mAudioSource.clip.name);
		}
        mAudioSource.UnPause();
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "Resume() works in a working thread, going to call AttachCurrentTrhead()");
			AndroidJNI.AttachCurrentThread();
		}
		PelneTroBridge.GetInstance().ResumeM4AAudio();
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "Resume() works in a working thread, going to call DetachCurrentThread()");
			AndroidJNI.DetachCurrentThread();
		}
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
		LogUtils.i(TAG, "MediaPlayer-->Stop()=------");
		// Cleared before stopping, so the next poll sees no change from playing to stopped and
		// raises no completion.
		_lastPlayStatus = false;
        mAudioSource.clip = null;
        mAudioSource.Stop();
        // Also cancels any pending Delay and the mp3 loader, so nothing scheduled earlier starts
        // after Stop.
        StopAllCoroutines();
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "Stop() works in a working thread, going to call AttachCurrentTrhead()");
			AndroidJNI.AttachCurrentThread();
		}
        PelneTroBridge.GetInstance().StopM4AAudio();
		if( Loom.IsMainThread == false )
		{
			LogUtils.i(TAG, "Stop() works in a working thread, going to call DetachCurrentThread()");
			AndroidJNI.DetachCurrentThread();
		}
    }

   public void DelayPlay(Voice voice) {
        // Each call starts a separate Delay coroutine; coroutines started by earlier calls are not
        // cancelled here.
        StartCoroutine(Delay(voice));
    }

    /// <summary>
    /// 延迟播放
    /// </summary>
    /// <param name="delay"></param>
    /// <returns></returns>
    IEnumerator Delay(Voice voice)
    {
        LogUtils.i(TAG, "start delay----" + voice.delayTime);
        // Clearing these first keeps IsStated false for the whole wait, which
        // CompositePlayer.Pause uses to recognise music that is scheduled but not yet started.
        mCurrentMusicUrl = null;
        IsAndroidPlayComplete = false;
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(voice.delayTime / 1000);
        LogUtils.i(TAG, "end delay----");
        // Unless it is already the current track, the playlist is replaced by this single voice, dropping any earlier list.
        if (mAudioIndex >= audioList.Count || audioList[mAudioIndex] != voice) {
            audioList.Clear();
            mAudioIndex = 0;
            audioList.Add(voice);
        }
        // After one more frame, the track starts only if neither output is playing; otherwise this
        // Voice stays in the list without being started.
        yield return AssetItemCoroutineUtils.endOfFrame;
        if (!IsPlaying() && audioList.Count > 0) {
			Loom.QueueOnThreadPool(delegate{
				PlayCurrent();
			});
		}
    }

    /// <summary>
    /// 设置背景音乐的音量
    /// </summary>
   public void SetVolume(float volume) {
        // Only the AudioSource volume changes; sound played through the bridge is not affected by
        // this call.
        mAudioSource.volume = volume;
    }

    /// <summary>
    /// PC端播放mp3资源
    /// </summary>
    /// <param name="url"></param>
    public void PlayTTSMp3(string url)
    {
        LogUtils.d(TAG, "PlayTTSMp3-->" + url);
        UniConfig.CanGoToLongIdle(false, "MediaPlayerPlayTTSMp3");
        // Stopping the previous loader leaves at most one mp3 loading or playing at a time on this
        // path.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        m_coroutine = LoadMusicFromUrl(url);
        StartCoroutine(m_coroutine);
    }
    /// <summary>
    /// 停止播放tts mp3
    /// </summary>
    public void StopTTSMp3()
    {
        if (mAudioSource)
        {
            mAudioSource.Stop();
            if (mAudioSource.clip)
            {
                // Unloading the clip's audio data releases its loaded samples before the reference
                // is dropped.
                mAudioSource.clip.UnloadAudioData();
            }
            mAudioSource.clip = null;
        }
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
    }
    /// <summary>
    /// PC端加载文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    IEnumerator LoadMusicFromUrl(string path)
    {
        // A null path becomes the empty string before the request is made.
        if (string.IsNullOrEmpty(path))
        {
            path = string.Empty;
        }
		// Clearing the flag before stopping keeps the interrupted clip from being reported as
		// complete on the next poll.
		_lastPlayStatus = false;
        mAudioSource.Stop();
        LogUtils.i(TAG, "play music url is " + path);
        WWW www = new WWW(path);
        yield return www;
        if (www == null)
        {
            yield break;
        }
        // A failed download raises EventPlayError with the requested path and plays nothing.
        if (www.error != null)
        {
            LogUtils.d(TAG, "play music error " + www.error);
            if (EventPlayError != null)
            {
                EventPlayError(path);
            }
            yield break;
        }
        // Loads the response as a 3D, streaming MPEG clip; a null clip ends the coroutine
        // silently.
        AudioClip ac = www.GetAudioClip(true, true, AudioType.MPEG);
        if (ac == null) {
            yield break;
        }
        // The clip is named after the last path segment: "a/b/c.mp3" gives "c.mp3", and a path
        // without a slash keeps its whole text, because LastIndexOf returns -1.
        ac.name = path.Substring(path.LastIndexOf("/", StringComparison.Ordinal) + 1);
        mAudioSource.clip = ac;
        mAudioSource.Play();
        // Recording the path and setting _lastPlayStatus makes UpdatePlayStatus report this clip's
        // end through EventPlayComplete, like any other track.
        mCurrentMusicUrl = path;
        LogUtils.d(TAG, "Play Start");
        if (EventPlayStart != null)
        {
            EventPlayStart(mCurrentMusicUrl);
        }
		_lastPlayStatus = true;
        // on_tts_mp3_complete is dispatched after a wait of the clip's length, separately from the
        // polling in UpdatePlayStatus.
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(mAudioSource.clip.length);
        LogUtils.d(TAG, "---play finish------");
		UniConfig.CanGoToLongIdle(true, "MediaPlayerLoadMusicFromUrl");
        EventDispatcher.Instance.Dispatch("on_tts_mp3_complete");
        StopCoroutine(m_coroutine);
    }

	void OnDestroy()
	{
		// Both the bridge track and the mp3 are stopped when the component is destroyed.
		Stop ();
		StopTTSMp3 ();
	}

    void OnAndroidPlayerComplete()
    {
        LogUtils.i(TAG, "---OnAndroidPlayerComplete-----");
        IsAndroidPlayComplete = true;
        // The flag is set at once, but reporting runs on the main thread and only while a URL is
        // current. UpdatePlayStatus still requires _lastPlayStatus, so without a prior playing
        // poll the flag is left set for a later poll.
        Loom.MakeSureRunInMainThread(()=> {
            if (mCurrentMusicUrl != null) {
                UpdatePlayStatus();
            }
        });
    }
}
