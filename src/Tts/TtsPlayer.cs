using System;
using jce;
using UnityEngine;

namespace Tts
{
    /// <summary>
    /// The app's one speech player: fetches TTS audio for a text or a URL and plays it on the
    /// AudioSource it is given, reporting each utterance's state through TtsState (1 start,
    /// 2 pause, 3 done, 4 abort, 5 fail, 6 prepare). Playback belongs to a later issue and still
    /// throws.
    /// </summary>
    public class TtsPlayer
    {
        public delegate void OnDataReceive(int errCode, byte[] data, bool isEnd);

        public class RetCode
        {
            public const int Success = 0;
        }

        private static readonly object s_lock = new object();
        private static TtsPlayer s_instance;

        private AudioSource mAudioSource;
        private int mBotId;

        /// <summary>
        /// (utterance id, state)
        /// </summary>
        public event Action<int, int> TtsState;

        private TtsPlayer()
        {
        }

        public static TtsPlayer GetInstance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                {
                    s_instance = new TtsPlayer();
                }
                return s_instance;
            }
        }

        public static string GenerateTTSUrl(string text)
        {
            throw new NotImplementedException();
        }

        public static string generateTestUrl(string text)
        {
            throw new NotImplementedException();
        }

        public void SetAudioSource(AudioSource audioSource)
        {
            mAudioSource = audioSource;
        }

        public void SetBotId(int botId)
        {
            mBotId = botId;
        }

        public int Play(string text, bool isCache = false, Action<int, int> callback = null)
        {
            throw new NotImplementedException();
        }

        public int Play(TTSCommonData data, bool isCache, Action<int, int> callback = null)
        {
            throw new NotImplementedException();
        }

        public int PlayUrl(string url, bool isCache = false, Action<int, int> callback = null)
        {
            throw new NotImplementedException();
        }

        public void Stop()
        {
            throw new NotImplementedException();
        }

        public void Pause()
        {
            throw new NotImplementedException();
        }

        public void Resume()
        {
            throw new NotImplementedException();
        }

        public bool IsPlaying()
        {
            throw new NotImplementedException();
        }
    }
}
