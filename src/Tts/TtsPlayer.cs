/*
 * Play, PlayUrl and the data overload all go through Start, which stops the current utterance,
 * makes a new Utterance the current one and wires its data source to OnData. OnData gathers bytes
 * on whatever thread delivers them and, at the end, queues OnDataEnd on the main thread through
 * Loom. OnDataEnd decodes the answer into float samples and starts the sound; CheckEnd then polls
 * every CHECK_INTERVAL seconds through Loom's delayed queue until playback stops and Finish
 * reports it. mCurrent, guarded by s_lock, is the one utterance allowed to advance; steps that
 * find their utterance is no longer current stop quietly.
 */
using System;
using System.Collections.Generic;
using jce;
using UnityEngine;

namespace Tts
{
    /// <summary>
    /// The app's one speech player: fetches TTS audio for a text or a URL and plays it on the
    /// AudioSource it is given (or on its own AudioTrack when it has none), reporting each
    /// utterance's state through TtsState (1 start, 2 pause, 3 done, 4 abort, 5 fail, 6 prepare).
    /// One utterance at a time: a new Play stops the one before. The answer of the TTS server is a
    /// JCE TTSCommonData whose voiceData items, in seq order, are 16-bit mono PCM at pcmSampleRate.
    /// The callback handed to Play / PlayUrl hears (id, 1) when the sound starts, (id, 2) when it
    /// has played to its end and (id, -1) when it failed; an aborted utterance tells it nothing.
    /// </summary>
    public class TtsPlayer
    {
        private const string TAG = "TtsPlayer";

        public delegate void OnDataReceive(int errCode, byte[] data, bool isEnd);

        public class RetCode
        {
            public const int Success = 0;
        }

        /// <summary>
        /// Values given to TtsState; STATE_PAUSE and CALLBACK_COMPLETE are both 2 but go to
        /// different listeners.
        /// </summary>
        public const int STATE_START = 1;
        public const int STATE_PAUSE = 2;
        public const int STATE_DONE = 3;
        public const int STATE_ABORT = 4;
        public const int STATE_FAIL = 5;
        public const int STATE_PREPARE = 6;

        public const int CALLBACK_START = 1;
        public const int CALLBACK_COMPLETE = 2;
        public const int CALLBACK_FAIL = -1;

        private const int DEFAULT_SAMPLE_RATE = 16000;
        /// <summary>
        /// Seconds between CheckEnd polls on Loom's Time.time clock, so the end is reported up to
        /// one poll after the sound stops.
        /// </summary>
        private const float CHECK_INTERVAL = 0.05f;

        /// <summary>
        /// Where the signed TTS GET of NetworkDataDelegate goes. The host sets it to its TTS server.
        /// </summary>
        public static string ServerUrl = TtsCacheUtils.URL;

        /// <summary>
        /// Sent as the netType parameter, both in built URLs and by Play's NetworkDataDelegate.
        /// </summary>
        public static string NetworkType = "WIFI";

        private static readonly object s_lock = new object();
        private static TtsPlayer s_instance;

        private AudioSource mAudioSource;
        private AudioTrack mAudioTrack;
        private int mBotId;

        /// <summary>
        /// Incremented under s_lock; the first id handed out is 1.
        /// </summary>
        private int mLastId = 0;
        /// <summary>
        /// The only utterance whose main-thread steps still run; cleared by Stop and Finish.
        /// </summary>
        private Utterance mCurrent;

        /// <summary>
        /// One Play or PlayUrl: where its data comes from, what has arrived, and where it plays.
        /// </summary>
        private class Utterance
        {
            public int id;
            public int state;
            public DataDelegate source;
            public Action<int, int> callback;
            /// <summary>
            /// Also serves as the lock between OnData, which may run on any thread, and OnDataEnd.
            /// </summary>
            public readonly List<byte> received = new List<byte>();
            /// <summary>
            /// One non-success chunk fails the whole utterance, whatever arrives after it.
            /// </summary>
            public bool failed;
            /// <summary>
            /// Null until OnDataEnd decodes the answer; Resume uses that to tell a paused utterance
            /// still being fetched.
            /// </summary>
            public float[] samples;
            public int sampleRate;
            public bool audioStarted;
            /// <summary>
            /// Set only on the AudioSource path; null means the sound is on mAudioTrack.
            /// </summary>
            public AudioSource audioSource;
            public AudioClip clip;
        }

        /// <summary>
        /// Fetches one URL with the same HTTP request NetworkDataDelegate uses.
        /// </summary>
        private class UrlDataDelegate : DataDelegate
        {
            private readonly string mUrl;
            private TtsHttpRequest mClient;

            public UrlDataDelegate(string url)
            {
                mUrl = url;
            }

            public override void Start()
            {
                mClient = new TtsHttpRequest(mUrl, "GET", 5000, (errcode, data, isEnd) =>
                {
                    if (receiver != null)
                    {
                        receiver.Invoke(errcode, data, isEnd);
                    }
                });
                mClient.Start();
            }

            public override void Stop()
            {
                if (mClient != null)
                {
                    // Nulling the client makes a second Stop a no-op.
                    mClient.Stop();
                    mClient = null;
                }
            }
        }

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

        /// <summary>
        /// The signed GET url of the text on the TTS server, the same one NetworkDataDelegate
        /// requests, for the current bot and user.
        /// </summary>
        public static string GenerateTTSUrl(string text)
        {
            TtsPlayer player = GetInstance();
            return BuildUrl(ServerUrl, text, NetworkType, player.GetBotId(), UInfoUtils.GetUid());
        }

        /// <summary>
        /// Like GenerateTTSUrl, for a test user.
        /// </summary>
        public static string generateTestUrl(string text)
        {
            return BuildUrl(ServerUrl, text, NetworkType, GetInstance().GetBotId(), "test");
        }

        private static string BuildUrl(string url, string ttsText, string networkType, int botId, string uid)
        {
            // EscapeUriString leaves &, #, + and = as they are, and they would split or alter the
            // query, so they are escaped by hand: "a&b=c" becomes "a%26b%3Dc".
            string encodedText = Uri.EscapeUriString(ttsText ?? string.Empty).Replace("&", "%26").Replace("#", "%23").Replace("+", "%2B").Replace("=", "%3D");
            string reqParams = string.Format("botId={0}&fmt=0&netType={1}&text={2}&timestamp={3}&uid={4}", botId, networkType, encodedText, HttpUtils.GetTimeStamp(true), uid);
            // The sign is the MD5 of reqParams exactly as it appears in the URL, parameters in
            // this fixed order.
            return string.Format("{0}?{1}&sign={2}", url, reqParams, Md5Utils.GetMd5(reqParams).ToLower());
        }

        private int GetBotId()
        {
            // A bot id set through SetBotId wins when positive; 0 or below falls back to
            // UInfoUtils.
            return mBotId > 0 ? mBotId : UInfoUtils.GetBotId();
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
            NetworkDataDelegate request = new NetworkDataDelegate();
            request.botId = GetBotId();
            request.networkType = NetworkType;
            request.uid = UInfoUtils.GetUid();
            request.serverUrl = ServerUrl;
            request.text = text;
            LogUtils.d(TAG, "Play text " + text);
            return Start(request, callback);
        }

        public int Play(TTSCommonData data, bool isCache, Action<int, int> callback = null)
        {
            LogUtils.d(TAG, "Play data " + (data == null ? "null" : data.sessionId));
            return Start(new CacheDataDelegate(data), callback);
        }

        public int PlayUrl(string url, bool isCache = false, Action<int, int> callback = null)
        {
            LogUtils.d(TAG, "PlayUrl " + url);
            // An empty URL fails at once: the current utterance is not stopped, no PREPARE is
            // sent, and the callback hears (id, -1) before PlayUrl returns.
            if (string.IsNullOrEmpty(url))
            {
                int id;
                lock (s_lock)
                {
                    id = ++mLastId;
                }
                Notify(id, STATE_FAIL, callback, CALLBACK_FAIL);
                return id;
            }
            return Start(new UrlDataDelegate(url), callback);
        }

        private int Start(DataDelegate source, Action<int, int> callback)
        {
            // Stopping first means the previous utterance reports ABORT before the new one reports
            // PREPARE.
            Stop();
            Utterance u = new Utterance();
            // The id and mCurrent are set together so IsCurrent checks never see a half-made
            // utterance.
            lock (s_lock)
            {
                u.id = ++mLastId;
                u.state = STATE_PREPARE;
                u.source = source;
                u.callback = callback;
                mCurrent = u;
            }
            // Set before source.Start so chunks delivered during Start are not lost; the lambda
            // captures u, so late data from a replaced utterance lands in its own Utterance and
            // OnDataEnd drops it.
            source.receiver = (errCode, data, isEnd) => OnData(u, errCode, data, isEnd);
            // PREPARE goes only to TtsState; the callback first hears from this utterance at start
            // or failure.
            Notify(u.id, STATE_PREPARE, null, 0);
            source.Start();
            return u.id;
        }

        /// <summary>
        /// Collects what arrives (on any thread); the whole answer is decoded and played on the main
        /// thread once the end comes.
        /// </summary>
        private void OnData(Utterance u, int errCode, byte[] data, bool isEnd)
        {
            lock (u.received)
            {
                if (errCode != RetCode.Success)
                {
                    u.failed = true;
                }
                else if (data != null)
                {
                    u.received.AddRange(data);
                }
            }
            if (!isEnd)
            {
                return;
            }
            // A repeated end signal does no harm: by the second run the state is START, DONE or
            // FAIL and OnDataEnd returns.
            Loom.QueueOnMainThread(() => OnDataEnd(u));
        }

        private void OnDataEnd(Utterance u)
        {
            // Only the current utterance still waiting for its sound, either preparing or paused
            // before audio, goes on; a stopped or replaced one is dropped without any notice.
            if (!IsCurrent(u) || (u.state != STATE_PREPARE && u.state != STATE_PAUSE))
            {
                return;
            }
            byte[] body;
            bool failed;
            lock (u.received)
            {
                body = u.received.ToArray();
                failed = u.failed;
            }
            if (!failed && body.Length > 0)
            {
                try
                {
                    TTSCommonData answer = JceUtils.Decode<TTSCommonData>(body, 0);
                    u.samples = ToSamples(answer);
                    // An answer with pcmSampleRate 0 plays at 16000 Hz.
                    u.sampleRate = answer.pcmSampleRate > 0 ? (int)answer.pcmSampleRate : DEFAULT_SAMPLE_RATE;
                }
                catch (Exception e)
                {
                    LogUtils.e(TAG, "tts data cannot be read: " + e.Message);
                }
            }
            // A failed chunk, an empty body, a decode error and an answer without voice data all
            // end here as FAIL with callback code -1.
            if (u.samples == null || u.samples.Length == 0)
            {
                LogUtils.e(TAG, "tts " + u.id + " failed");
                Finish(u, STATE_FAIL, CALLBACK_FAIL);
                return;
            }
            if (u.state == STATE_PAUSE)
            {
                // Paused while it was being fetched: it starts on Resume.
                return;
            }
            StartAudio(u);
        }

        private static float[] ToSamples(TTSCommonData answer)
        {
            if (answer.voiceData == null)
            {
                return null;
            }
            List<TTSItem> items = new List<TTSItem>(answer.voiceData);
            // Sorting by seq makes the order of voiceData in the answer irrelevant.
            items.Sort((a, b) => a.seq.CompareTo(b.seq));
            List<float> samples = new List<float>();
            foreach (TTSItem item in items)
            {
                if (item == null || item.voice == null)
                {
                    continue;
                }
                // Each sample is two bytes, low byte first: 0x34 then 0x12 gives 0x1234 = 4660,
                // about 0.142; an odd trailing byte is ignored.
                for (int i = 0; i + 1 < item.voice.Count; i += 2)
                {
                    samples.Add((short)(item.voice[i] | (item.voice[i + 1] << 8)) / 32768f);
                }
            }
            return samples.ToArray();
        }

        private void StartAudio(Utterance u)
        {
            u.audioStarted = true;
            if (mAudioSource != null)
            {
                // The clip's length is counted in samples: 32000 samples at 16000 Hz give a 2 s
                // clip, as the log line below reports.
                u.clip = AudioClip.Create("tts_" + u.id, u.samples.Length, 1, u.sampleRate, false);
                u.clip.SetData(u.samples, 0);
                u.audioSource = mAudioSource;
                u.audioSource.clip = u.clip;
                u.audioSource.Play();
            }
            else
            {
                if (mAudioTrack == null)
                {
                    mAudioTrack = new AudioTrack(u.sampleRate, 1);
                }
                short[] pcm = new short[u.samples.Length];
                for (int i = 0; i < pcm.Length; i++)
                {
                    // Inverse of ToSamples: the largest sample 32767/32768 maps back to 32767, so
                    // the cast does not overflow.
                    pcm[i] = (short)(u.samples[i] * 32768f);
                }
                mAudioTrack.Stop();
                mAudioTrack.Write(pcm, 0, pcm.Length);
                mAudioTrack.Play();
            }
            u.state = STATE_START;
            LogUtils.d(TAG, "tts " + u.id + " plays " + ((float)u.samples.Length / u.sampleRate) + "s");
            Notify(u.id, STATE_START, u.callback, CALLBACK_START);
            // The first check comes a poll later, once the sound has started playing.
            Loom.QueueOnMainThread(() => CheckEnd(u), CHECK_INTERVAL);
        }

        /// <summary>
        /// Runs on the main thread while the utterance is current, until its sound has played out.
        /// </summary>
        private void CheckEnd(Utterance u)
        {
            // A stale or finished utterance ends the polling loop; a paused one keeps rescheduling
            // without finishing.
            if (!IsCurrent(u) || u.state == STATE_DONE || u.state == STATE_ABORT || u.state == STATE_FAIL)
            {
                return;
            }
            if (u.state == STATE_START && !IsAudioPlaying(u))
            {
                Finish(u, STATE_DONE, CALLBACK_COMPLETE);
                return;
            }
            Loom.QueueOnMainThread(() => CheckEnd(u), CHECK_INTERVAL);
        }

        private bool IsAudioPlaying(Utterance u)
        {
            if (u.audioSource != null)
            {
                // If something else has put another clip on the shared AudioSource, this utterance
                // counts as ended.
                return u.audioSource.clip == u.clip && u.audioSource.isPlaying;
            }
            return mAudioTrack != null && mAudioTrack.IsPlaying();
        }

        private void Finish(Utterance u, int state, int callbackCode)
        {
            lock (s_lock)
            {
                // Clears mCurrent only when a newer utterance has not already taken its place.
                if (mCurrent == u)
                {
                    mCurrent = null;
                }
            }
            u.state = state;
            LogUtils.d(TAG, "tts " + u.id + " state " + state);
            Notify(u.id, state, u.callback, callbackCode);
        }

        private bool IsCurrent(Utterance u)
        {
            lock (s_lock)
            {
                return mCurrent == u;
            }
        }

        private void Notify(int id, int state, Action<int, int> callback, int callbackCode)
        {
            // Starts, completions and failures reached through OnDataEnd and CheckEnd fire on the
            // main thread; other notices fire on the thread of the public call.
            if (TtsState != null)
            {
                TtsState(id, state);
            }
            if (callback != null)
            {
                callback(id, callbackCode);
            }
        }

        public void Stop()
        {
            Utterance u;
            lock (s_lock)
            {
                u = mCurrent;
                mCurrent = null;
            }
            if (u == null)
            {
                return;
            }
            // The source is stopped before the audio so no more data arrives; the callback is not
            // told of the abort.
            u.source.Stop();
            StopAudio(u);
            u.state = STATE_ABORT;
            LogUtils.d(TAG, "tts " + u.id + " stopped");
            Notify(u.id, STATE_ABORT, null, 0);
        }

        private void StopAudio(Utterance u)
        {
            if (!u.audioStarted)
            {
                return;
            }
            if (u.audioSource != null)
            {
                // Same clip check as IsAudioPlaying, so another clip playing on the shared
                // AudioSource is not stopped.
                if (u.audioSource.clip == u.clip)
                {
                    u.audioSource.Stop();
                }
            }
            else if (mAudioTrack != null)
            {
                mAudioTrack.Stop();
            }
        }

        public void Pause()
        {
            Utterance u;
            lock (s_lock)
            {
                u = mCurrent;
            }
            // A preparing utterance can be paused too: the fetch goes on, and OnDataEnd holds the
            // sound back until Resume.
            if (u == null || (u.state != STATE_START && u.state != STATE_PREPARE))
            {
                return;
            }
            if (u.audioStarted)
            {
                if (u.audioSource != null)
                {
                    u.audioSource.Pause();
                }
                else
                {
                    // mAudioTrack is set here: audio has started without an AudioSource, so
                    // StartAudio created it.
                    mAudioTrack.Pause();
                }
            }
            u.state = STATE_PAUSE;
            Notify(u.id, STATE_PAUSE, null, 0);
        }

        public void Resume()
        {
            Utterance u;
            lock (s_lock)
            {
                u = mCurrent;
            }
            if (u == null || u.state != STATE_PAUSE)
            {
                return;
            }
            // Paused before its sound began: it starts now if the samples are ready, otherwise it
            // goes back to waiting for them.
            if (!u.audioStarted)
            {
                if (u.samples == null)
                {
                    // Still being fetched: it plays when it arrives.
                    u.state = STATE_PREPARE;
                    Notify(u.id, STATE_PREPARE, null, 0);
                    return;
                }
                StartAudio(u);
                return;
            }
            if (u.audioSource != null)
            {
                u.audioSource.UnPause();
            }
            else
            {
                mAudioTrack.Resume();
            }
            u.state = STATE_START;
            // Resuming reports START only to TtsState; the callback heard its start once already.
            Notify(u.id, STATE_START, null, 0);
        }

        /// <summary>
        /// True from Play until the sound has played out, except while paused.
        /// </summary>
        public bool IsPlaying()
        {
            Utterance u;
            lock (s_lock)
            {
                u = mCurrent;
            }
            // A paused utterance counts as not playing, and so does one already finished, failed
            // or stopped.
            return u != null && (u.state == STATE_PREPARE || u.state == STATE_START);
        }
    }
}
