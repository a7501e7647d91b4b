/*
 * Coordinates one voice card's speech and background music, and reports when the card's parts have
 * finished. Play builds a fresh PlayState for the card. It starts speech through the TtsPlayer
 * from GetInstance or, when there is no speech text, through MediaPlayer's mp3 path, and starts
 * music through MediaPlayer's delayed playback. Completion arrives from the TtsPlayer callback and
 * from MediaPlayer's complete and error events; each sets a flag on mCurrentState before
 * ProcessComplete decides whether to raise EventPlayComplete. Awake must run before Play, because
 * it wires the TtsPlayer audio source and the MediaPlayer handlers.
 */
using System;
using System.Collections;
using jce;
using Tts;
using UnityEngine;
/// <summary>
/// 组合播放器
/// </summary>
public class CompositePlayer:MonoBehaviour {
	private const string TAG = "CompositePlayer";

    public MediaPlayer mediaPlayer;
    public TtsPlayer ttsPlayer = null;
    /// <summary>
    /// 当前播放状态
    /// </summary>
    private PlayState mCurrentState;

    //封装状态类，代表播放状态
    private class PlayState
    {
        /// <summary>
        /// The card being played; its GetVoiceType decides which flags IsComplete requires.
        /// </summary>
        public VoiceCardInfo.VoiceUrl voiceUrl;
        public bool isTtsComplete;
        public bool isVoiceComplete;
        /// <summary>
        /// A TTS-only card needs the speech flag, a music-only card the music flag, and a mixed
        /// card both; any other type, or no card at all, never counts as complete.
        /// </summary>
        public bool IsComplete()
        {
            if (voiceUrl == null) {
				return false;
			}
            if (isTtsComplete && voiceUrl.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_ONLY) {
                return true;
            }
            if (isVoiceComplete && voiceUrl.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_MUISC_ONLY) {
                return true;
            }
            if (isTtsComplete && isVoiceComplete && voiceUrl.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_MUSIC_MIX) 
			{
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// 播放消息开始
    /// </summary>
    public event Action<VoiceCardInfo.VoiceUrl> EventPlayStart;
	/// <summary>
	/// 播放完成
	/// </summary>
	public event Action<VoiceCardInfo.VoiceUrl> EventPlayComplete;
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // TtsPlayer plays through this GameObject's AudioSource, and the media player falls back
        // to a MediaPlayer on the same GameObject when none is assigned in the inspector.
        ttsPlayer = TtsPlayer.GetInstance();
		ttsPlayer.SetAudioSource(GetComponent<AudioSource>());
		
		if(mediaPlayer == null)
		{
			mediaPlayer = GetComponent<MediaPlayer> ();
		}
		if(mediaPlayer != null)
		{
			// Handlers are attached only when a MediaPlayer was found; without one, music
			// completion never reaches this class.
			mediaPlayer.EventPlayStart += OnVoiceStart;
			mediaPlayer.EventPlayError += OnVoiceError;
			mediaPlayer.EventPlayComplete += OnVoiceComplete;
		}
    }

    void OnDestroy()
    {
        // Detaches the handlers added in Awake, so the MediaPlayer's events no longer hold
        // delegates to this destroyed component.
        mediaPlayer.EventPlayStart -= OnVoiceStart;
        mediaPlayer.EventPlayError -= OnVoiceError;
        mediaPlayer.EventPlayComplete -= OnVoiceComplete;
    }

    void OnVoiceComplete(string voiceUrl)
    {
        LogUtils.i(TAG, "voice complete " + voiceUrl);
        // Only the end of the current card's music URL counts; an ending for any other URL, such
        // as a speech mp3 played through MediaPlayer, is logged and ignored.
        if (mCurrentState != null && voiceUrl != null && voiceUrl.Equals(mCurrentState.voiceUrl.music.url))
        {
            mCurrentState.isVoiceComplete = true;
            ProcessComplete(mCurrentState);
        }
    }

    void OnVoiceError(string voiceUrl)
    {
        LogUtils.i(TAG, "voice error " + voiceUrl);
        // A failed load of the music URL is treated as finished music, so a mixed or music-only
        // card still reaches EventPlayComplete.
        if (mCurrentState != null && voiceUrl.Equals(mCurrentState.voiceUrl.music.url))
        {
            mCurrentState.isVoiceComplete = true;
            ProcessComplete(mCurrentState);
        }
    }

    void OnVoiceStart(string voiceUrl)
    {
        LogUtils.i(TAG, "voice start " + voiceUrl);
    }

    IEnumerator DelayPlay(float delayTime)
    {
        LogUtils.i(TAG, "start delaytime");
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(delayTime);
        LogUtils.i(TAG, "end delaytime");
    }
    /// <summary>
    /// 播放
    /// </summary>
    /// <param name="urlInfo"></param>
    public void Play(VoiceCardInfo.VoiceUrl urlInfo,String intent)
	{
        // A null or invalid card returns without touching mCurrentState, so the previous card's
        // state stays current.
        if (urlInfo == null || urlInfo.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_INVALID) {
            return;
        }
        // From here on, late completions are compared against this card's music URL and set flags
        // on this new state.
        mCurrentState = new PlayState();
        mCurrentState.voiceUrl = urlInfo;
        int ttsId = 0;
		LogUtils.i(TAG, "urlInfo.GetVoiceType()--->" + urlInfo.GetVoiceType());
        if (urlInfo.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_MUSIC_MIX)
		{
			LogUtils.i(TAG, "TYPE_TTS_MUSIC_MIX-tts text->" + urlInfo.tts.tts);
			if (!string.IsNullOrEmpty(urlInfo.tts.tts)) {
				// The callback compares against ttsId, which holds the id that PlayUrl returned,
				// so reports for other TTS ids are filtered out; codes 2 and -1 both mark the
				// speech as done.
				ttsId = ttsPlayer.PlayUrl(urlInfo.tts.url, false, delegate(int id, int code) {
					LogUtils.i (TAG, "mix--tts id " + id + " current id " + ttsId + " code " + code);
					if (id == ttsId) {
						if (code == 2 || code == -1) {
							mCurrentState.isTtsComplete = true;
							ProcessComplete (mCurrentState);
						}
					}
				});
			}else{
				LogUtils.i(TAG, "TYPE_TTS_MUSIC_MIX--tts is mp3-----");
                // Without speech text, the TTS URL is played as an mp3 by MediaPlayer and the
                // speech flag is set at once, so this card then completes on the music alone.
                mediaPlayer.PlayTTSMp3(urlInfo.tts.url);
                mCurrentState.isTtsComplete = true;
            }
            // The music waits for its Voice's delayTime inside MediaPlayer; SetVolume puts
            // MediaPlayer's AudioSource at 0.3 here, against 1.0 for a music-only card.
            mediaPlayer.DelayPlay(urlInfo.music);
			mediaPlayer.SetVolume(0.3f);
        }
        else if (urlInfo.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_MUISC_ONLY)
		{
			mediaPlayer.DelayPlay(urlInfo.music);
			mediaPlayer.SetVolume(1.0f);
        }
        else if (urlInfo.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_ONLY)
		{
			LogUtils.i(TAG, "TYPE_TTS_ONLY-tts text->" + urlInfo.tts.tts);
			if (!string.IsNullOrEmpty (urlInfo.tts.tts)) {
				ttsId = ttsPlayer.PlayUrl (urlInfo.tts.url, false, delegate(int id, int code) {
					LogUtils.i (TAG, "ttsonly--tts id " + id + " current id " + ttsId + " code " + code);
					if (id == ttsId) {
						if (code == 2 || code == -1) {
							mCurrentState.isTtsComplete = true;
							ProcessComplete (mCurrentState);
						}
					}
				});
			}else{
                LogUtils.i(TAG, "TYPE_TTS_ONLY--tts is mp3-----");
                // This branch leaves isTtsComplete false; MediaPlayer announces the mp3's end with
                // the on_tts_mp3_complete event rather than through this class.
                mediaPlayer.PlayTTSMp3(urlInfo.tts.url);
			}
		}
        LogUtils.i(TAG, "UrlInfo tts id is " +ttsId + " " + urlInfo.tts.url + "\nvoice is " + urlInfo.music.url + "\ntext is " + urlInfo.ttsText);
	}

	public void Pause()
	{
		LogUtils.i(TAG, "CompositePlayer Pause called ------ IsTtsPlaying:" + IsTtsPlaying() + ", IsMusicStarted:" + IsMusicStarted());
		mediaPlayer.Pause();
		// when TTS playing, mediaPlayer delaying, if you pause, then play again, delay play is canceled before percentage 90.00, now must finish delay
		if (mCurrentState != null && mCurrentState.voiceUrl.GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_MUSIC_MIX 
			&& IsTtsPlaying() && !IsMusicStarted()) {
			// IsMusicStarted stays false while MediaPlayer's Delay coroutine is waiting, so
			// stopping all of its coroutines here cancels the scheduled music start.
			LogUtils.i(TAG, "CompositePlayer -- TYPE_TTS_MUSIC_MIX ----- StopAllCoroutines..");
			mediaPlayer.StopAllCoroutines();
		}
	}

	public void Resume()
	{
		LogUtils.i(TAG, "CompositePlayer ---》 Resume..");
		// Pause and Resume act on MediaPlayer's outputs only; this class does not pause or resume
		// the TtsPlayer.
		mediaPlayer.Resume();
	}
    /// <summary>
    /// 处理播放完成
    /// </summary>
    /// <param name="state"></param>
    private void ProcessComplete(PlayState state)
    {
        LogUtils.i(TAG, "==ProcessComplete==");
        if (state == null) {
            return;
        }
        LogUtils.i(TAG, "state is complete " + state.IsComplete());
        // on_tts_complete is dispatched on every call with the speech flag set. For a mixed card
        // whose speech ends first, it fires then, and it fires again when the music ends, together
        // with EventPlayComplete.
        if (state.isTtsComplete)
        {
            EventDispatcher.Instance.Dispatch("on_tts_complete");
        }
        if (EventPlayComplete != null && state.IsComplete()) {
            EventPlayComplete(state.voiceUrl);
        }
    }

	public void StopAll(){
		StopTTS ();
		StopMedia ();
	}

	public void StopTTS(){
		LogUtils.i (TAG, "===stop tts==");
		if (ttsPlayer != null) {
			ttsPlayer.Stop ();
		}
		// StopTTS also stops MediaPlayer's mp3 path, because speech without text is played there.
		if (mediaPlayer != null) {
			mediaPlayer.StopTTSMp3 ();
		}
	}
	
	public void StopMedia(){
		LogUtils.i (TAG, "===stop mediaPlayer==");
		if (mediaPlayer != null) {
			mediaPlayer.Stop ();
		}
	}


	public bool IsTtsPlaying(){
		if (ttsPlayer != null) {
			return ttsPlayer.IsPlaying ();
		}
		return false;
	}

	public bool IsMusicPlaying(){
		if (mediaPlayer != null) {
			return mediaPlayer.IsPlaying ();
		}
		return false;
	}
	
	public bool IsMusicStarted(){
		if (mediaPlayer != null) {
			// IsStated is true only while MediaPlayer holds a current URL, and Delay clears that
			// URL before it starts waiting.
			return mediaPlayer.IsStated ();
		}
		return false;
	}
}
