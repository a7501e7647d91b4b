// Stands in for the Android host's media player that plays the decrypted m4a tracks
// (playAudioInAndroid / stop / pause / resume / isPlayingAudioInAndroid). It keeps the playing state
// in game time and, when a track has played its length, tells C# through the registered
// AndroidMediaPlayerInterface.onFinishM4aAudio. An http url is fetched first (as the player prepares
// it); the length is read from the WAV header of what is served or of a local file; a file that is no
// WAV plays for the default length of the settings, a url that cannot be fetched ends at once.
using System;
using System.IO;
using System.Net.Http;
using UnityEngine;

namespace Services
{
    public class M4aPlayer
    {
        static readonly HttpClient http = new HttpClient();
        readonly Settings settings;
        readonly Action<string> say;
        AndroidJavaProxy listener;
        float remaining;
        float lastTime;

        public string Url { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }

        public M4aPlayer(Settings settings, Action<string> say)
        {
            this.settings = settings;
            this.say = say;
        }

        public void Play(string url, AndroidJavaProxy onFinish)
        {
            listener = onFinish;
            Url = url;
            remaining = LengthOf(url);
            lastTime = Time.time;
            IsPlaying = true;
            IsPaused = false;
            say("m4a play " + url + " (" + remaining.ToString("0.0") + " s)");
        }

        public void Stop()
        {
            if (Url != null) say("m4a stop " + Url);
            IsPlaying = false;
            IsPaused = false;
        }

        public void Pause()
        {
            if (!IsPlaying) return;
            IsPlaying = false;
            IsPaused = true;
            say("m4a pause " + Url);
        }

        public void Resume()
        {
            if (!IsPaused) return;
            IsPaused = false;
            IsPlaying = true;
            lastTime = Time.time;
            say("m4a resume " + Url);
        }

        public void Pump()
        {
            if (!IsPlaying) return;
            remaining -= Time.time - lastTime;
            lastTime = Time.time;
            if (remaining > 0) return;
            IsPlaying = false;
            say("m4a finished " + Url);
            listener?.Invoke("onFinishM4aAudio", new object[0]);
        }

        float LengthOf(string url)
        {
            Stream data = null;
            if (url != null && url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                try { data = new MemoryStream(http.GetByteArrayAsync(url).GetAwaiter().GetResult()); }
                catch (Exception e) { say("m4a cannot fetch " + url + ": " + e.Message); return 0f; }
            try
            {
                if (data == null && !string.IsNullOrEmpty(url) && File.Exists(url)) data = File.OpenRead(url);
                if (data != null)
                    using (var r = new BinaryReader(data))
                    {
                        if (new string(r.ReadChars(4)) == "RIFF")
                        {
                            r.ReadInt32();
                            r.ReadChars(4);
                            int byteRate = 0;
                            while (r.BaseStream.Position < r.BaseStream.Length - 8)
                            {
                                string id = new string(r.ReadChars(4));
                                int size = r.ReadInt32();
                                if (id == "fmt ") { byte[] fmt = r.ReadBytes(size); byteRate = BitConverter.ToInt32(fmt, 8); }
                                else if (id == "data" && byteRate > 0) return (float)size / byteRate;
                                else r.BaseStream.Seek(size, SeekOrigin.Current);
                            }
                        }
                    }
            }
            catch (Exception) { }
            return settings.DefaultAudioSeconds;
        }
    }
}
