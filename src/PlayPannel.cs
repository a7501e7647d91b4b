/*
 * Drives playback of one VoiceCardInfo through a CompositePlayer. SetUrlAndPlay stores the card
 * and chooses pause, resume or play from its intent. Play starts the first VoiceUrl in the card's
 * list, and OnPlayComplete removes the finished entry and plays the next, or calls Stop once the
 * list is empty. Stop fires "on_all_audio_play_complete". Global events registered in Start (power
 * off, network error, stop TTS, stop mp3, continue) are queued onto the main thread or routed to
 * the same stop and resume paths. Next requests a new card from MusicJceManager, which later calls
 * SetUrlAndPlay on this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using jce;
using UnityEngine;


public class PlayPannel : MonoBehaviour
{
    private const string TAG = "PlayPannel";

    public CompositePlayer compositePlayer;

    /// <summary>
    /// The current card; its voiceUrlList is used as a queue whose head is the entry playing now.
    /// </summary>
    private VoiceCardInfo _mCardCardInfo;

    private bool isCardVisiable = false;

    private bool isNeedRefresh;

    /// <summary>
    /// Media type sent by Next; stays 0 until ResetData sets it.
    /// </summary>
    private int m_MediaType;

    void Awake()
    {

    }

    /// <summary>
    /// Each listener added here is removed in OnDestroy with the same name and handler; the two
    /// lists must stay in step so no handler outlives this component.
    /// </summary>
    private void Start()
    {
        compositePlayer.EventPlayComplete += OnPlayComplete;
        EventDispatcher.Instance.AddListener("on_continue_music_or_others", OnPauseOrNot);
        EventDispatcher.Instance.AddListener("on_power_off", OnPowerOff);
        EventDispatcher.Instance.AddListener("on_stop_tts", OnStopTTS);
        EventDispatcher.Instance.AddListener("On_network_error", OnNetworkError);
        EventDispatcher.Instance.AddListener("on_stop_mp3", OnStop);
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener("on_continue_music_or_others", OnPauseOrNot);
        EventDispatcher.Instance.RemoveListener("on_power_off", OnPowerOff);
        EventDispatcher.Instance.RemoveListener("on_stop_tts", OnStopTTS);
        EventDispatcher.Instance.RemoveListener("On_network_error", OnNetworkError);
        EventDispatcher.Instance.RemoveListener("on_stop_mp3", OnStop);
        compositePlayer.EventPlayComplete -= OnPlayComplete;
        // Stopping on destroy also pauses bridge M4A audio and stops LocalAudioPlayer, so no sound
        // continues after the panel is gone.
        OnStop();
    }

    private  void OnStopTTS()
    {
        LogUtils.i(TAG, "-----OnStopTTS-----");
        // Queued rather than run directly, and compositePlayer is checked again inside because it
        // may be gone by the time the lambda runs.
        Loom.QueueOnMainThread(() =>
        {
            if (compositePlayer != null)
            {
                compositePlayer.StopTTS();
            }
        });
    }

    private void OnNetworkError()
    {
        // Long idle is allowed right away on the calling thread; only the player stop waits for
        // the main thread.
        UniConfig.CanGoToLongIdle(true, "PlayPannelOnNetworkError");
        LogUtils.i(TAG, "=====OnNetworkError=====");
        Loom.QueueOnMainThread(()=> 
        {
            if (compositePlayer != null)
            {
                compositePlayer.StopAll();
            }
        });
    }

    private void OnPowerOff()
    {
        LogUtils.i(TAG, "-----PowerOff-----");
        Loom.QueueOnMainThread(() =>
        {
            if (compositePlayer != null)
            {
                compositePlayer.StopTTS();
                compositePlayer.StopAll();
            }
        });
    }

    private void OnPauseOrNot()
    {
        // Resumes bridge M4A audio for any intent other than "sys_stop", including a null intent;
        // without a stored card it only logs.
        Loom.MakeSureRunInMainThread(() =>
        {
            if (_mCardCardInfo == null)
            {
                LogUtils.e(TAG, "OnPauseOrNot--_mCardCardInfo is null");
                return;
            }

            string intent = _mCardCardInfo.intent;

            //不是停止播放的指令
            if (!string.Equals(intent, "sys_stop"))
            {
                LogUtils.i(TAG, "--OnPauseOrNot-->>intent: " + intent);
                PelneTroBridge.GetInstance().ResumeM4AAudio();
            }
        });
    }
    

    private void OnPause()
    {
        Pause();
        PelneTroBridge.GetInstance().PauseM4AAudio();
        LocalAudioPlayer.Instance.DOPause();
    }

    /// <summary>
    /// Handler for "on_stop_mp3" and the OnDestroy cleanup: panel stop, bridge M4A pause and local
    /// audio stop.
    /// </summary>
    private void OnStop()
    {
        Stop();
        PelneTroBridge.GetInstance().PauseM4AAudio();
        LocalAudioPlayer.Instance.Stop();
    }

    /// <summary>
    /// Test card holding one VoiceUrl with only music set, played through the normal SetUrlAndPlay
    /// path.
    /// </summary>
    void InitFakeData()
    {
        String tts = Tts.TtsPlayer.generateTestUrl("测试测试测试123456789测试测试测试10Over");
        VoiceCardInfo card = new VoiceCardInfo();
        card.imageUrl = "http://img3.redocn.com/tupian/20150106/aixinxiangkuang_3797284.jpg";
        card.title = "test1测试";

        VoiceCardInfo.VoiceUrl voiceUrl = new VoiceCardInfo.VoiceUrl();

        voiceUrl = new VoiceCardInfo.VoiceUrl();
        voiceUrl.music = new Voice();
        voiceUrl.music.url =
            "http://ws.stream.fm.qq.com/R196001TdX7B2qRYsL.m4a?fromtag=36&guid=1552325882&vkey=VKEY_PLACEHOLDER";
        card.voiceUrlList.Add(voiceUrl);

        SetUrlAndPlay(card);
    }

    /// <summary>
    /// A null voiceUrl ends the whole card at once.
    /// </summary>
    private void OnPlayComplete(VoiceCardInfo.VoiceUrl voiceUrl)
    {
        if (voiceUrl == null)
        {
            Stop();
            return;
        }

        LogUtils.i(TAG, "voiceUrl " + voiceUrl.ttsText + " tts " + voiceUrl.tts.url + "  voice " + voiceUrl.music.url);
        // VoiceUrl does not override Equals, so Remove deletes this exact instance. Example: with
        // 2 entries, the first completion leaves 1 and Play starts it; the second leaves 0 and
        // Stop runs.
        _mCardCardInfo.voiceUrlList.Remove(voiceUrl);

        LogUtils.i(TAG, "voiceUrl left count " + _mCardCardInfo.voiceUrlList.Count);
        if (_mCardCardInfo.voiceUrlList.Count > 0)
        {
            Play();
        }
        else
        {
            Stop();
        }
    }

    //展示播放面板
    public void Show()
    {
    }

    public void HideFirst()
    {
    }

    public void Hide()
    {
    }

    /// <summary>
    /// Only TTS is stopped here; music is not stopped by this method.
    /// </summary>
    public void Stop()
    {
        LogUtils.i(TAG, "===1stop tts==");
        if (compositePlayer != null)
        {
            compositePlayer.StopTTS();
        }
        UniConfig.CanGoToLongIdle(true, "PlayPannelOnNext");
        Hide();
        // Tells listeners playback is over; it fires on every Stop, including the null-entry case
        // in OnPlayComplete.
        EventDispatcher.Instance.Dispatch("on_all_audio_play_complete");
    }

    public void StopAndDestory()
    {
    }

    /// <summary>
    /// 具体是那一首歌,播放一次request发出播放一首, 接受下一曲也是一首。
    /// </summary>
    public void SetUrlAndPlay(VoiceCardInfo vci)
    {
        LogUtils.i(TAG, "before set value--->" + vci.intent);
        // The card is stored before the branch, so even a pause or resume card replaces the
        // current one and its voiceUrlList.
        _mCardCardInfo = vci;

        if (string.Equals(vci.intent, "sys_stop"))
        {
            LogUtils.i(TAG, "---pause--");
            Pause();
        }
        else if (string.Equals(vci.intent, "sys_resume"))
        {
            LogUtils.i(TAG, "---resume--");
            Resume();
        }
        else
        {
            LogUtils.i(TAG, "---play--");
            Play();
        }
    }

    ///<summary>
    ///暂停 pause
    /// 成功返回True，失败返回false。
    ///</summary>
    public bool Pause()
    {
        // The player is paused first; the block after it only edits the head entry so a later Play
        // starts from the right place.
        if (compositePlayer != null)
        {
            compositePlayer.Pause();
        }
        {
            if (_mCardCardInfo != null && _mCardCardInfo.voiceUrlList.Count > 0)
            {
                // For a mixed entry interrupted before its music starts, the TTS and music delay
                // are cleared. GetVoiceType then goes from 3 to 2 (music only), so the next play
                // goes straight to the music.
                if (_mCardCardInfo.voiceUrlList[0].GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_MUSIC_MIX &&
                        compositePlayer.IsTtsPlaying() && !compositePlayer.IsMusicStarted())
                {
                    //只有当tts正在播放但音乐还没有开始播放的时候，才暂停打断
                    LogUtils.i(TAG, "--Pause--tts正在播放但音乐还没有开始播放，清空tts，消除音乐延时，下次继续时直接播放音乐--");
                    _mCardCardInfo.voiceUrlList[0].tts.tts = null;
                    _mCardCardInfo.voiceUrlList[0].tts.url = null;
                    _mCardCardInfo.voiceUrlList[0].music.delayTime = 0;
                    return true;
                }
                else if (_mCardCardInfo.voiceUrlList[0].GetVoiceType() == VoiceCardInfo.VoiceUrl.TYPE_TTS_ONLY)
                {
                    //如果当前是纯TTS播放，则移除该条
                    _mCardCardInfo.voiceUrlList.RemoveAt(0);
                    // A TTS-only entry is dropped on pause, so the next Play starts the entry
                    // after it.
                    return true;
                }
            }
        }
        // false means nothing was trimmed; the player was still paused if present.
        return false;
    }

    public void Resume()
    {
        LogUtils.i(TAG, "PlayPannel ---》 Resume..");
        if (compositePlayer != null)
        {
            compositePlayer.Resume();
        }
    }

    /// <summary>
    /// Always plays the head entry; OnPlayComplete advances the queue by removing it. Requires a
    /// stored card.
    /// </summary>
    private void Play()
    {
        LogUtils.i(TAG, "---play---");
        if (compositePlayer != null && _mCardCardInfo.voiceUrlList.Count > 0)
        {
            compositePlayer.Play(_mCardCardInfo.voiceUrlList[0], _mCardCardInfo.intent);
        }
    }

    public void Next()
    {
        LogUtils.i(TAG, "--next song--");
        // The reply comes back asynchronously through MusicJceManager.OnSucceed, which calls
        // SetUrlAndPlay.
        int botId = UInfoUtils.GetBotId();
        MusicJceManager.GetIntance().SendRequest(botId, 0, m_MediaType);
    }

    public void ResetData(int mediaType)
    {
        m_MediaType = mediaType;
    }

    private void OnGUIx()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            if (GUI.Button(new Rect(900, 1300, 200, 100), "Play"))
            {
                Play();
            }
            if (GUI.Button(new Rect(900, 1500, 200, 100), "隐藏"))
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Returned as object, so callers must cast it to VoiceCardInfo.
    /// </summary>
    public object GetCurrentCardInfo()
    {
        return _mCardCardInfo;
    }
}
