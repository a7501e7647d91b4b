// Stands in for the TTS server that Tts/NetworkDataDelegate and TtsPlayer.PlayUrl fetch speech from
// (GET <server>/ttscommon?botId=..&fmt=0&netType=..&text=..&timestamp=..&uid=..&sign=<md5 of the part
// before &sign=>). It is a route of the loopback FileServer (so its address is that server's setting).
// The sign is checked (403 when wrong). The answer is one JCE TTSCommonData (isLast true, pcmSampleRate
// 16000, voiceData = 100 ms items of 16-bit mono PCM) whose sound is computed from the text: a tone per
// syllable (a CJK character, a digit, or a vowel group of a latin word), its pitch from the character,
// and a pause for punctuation and spaces; so its length follows the text.
using System;
using System.Collections.Generic;
using System.Text;
using jce;

namespace Services
{
    public static class TtsServer
    {
        public const string PathPrefix = "/ttscommon";
        /// <summary>Tracks the backend's voice cards point at: /media/&lt;intent&gt;/&lt;title&gt;.m4a?seconds=N,
        /// served as a 16 kHz WAV melody of N seconds (the host's player only needs its length).</summary>
        public const string MediaPrefix = "/media/";
        public const int SampleRate = 16000;
        const float SyllableSeconds = 0.18f, GapSeconds = 0.04f, PauseSeconds = 0.2f;
        const int ItemSamples = SampleRate / 10;

        /// <summary>Adds the TTS route to the file server and points the app's TtsPlayer at it.</summary>
        public static string Install(FileServer server)
        {
            server.AddRoute(PathPrefix, Handle);
            server.AddRoute(MediaPrefix, Track);
            Tts.TtsPlayer.ServerUrl = server.BaseUrl + PathPrefix;
            return Tts.TtsPlayer.ServerUrl;
        }

        public static FileServer.Reply Handle(string path, string query)
        {
            if (path != PathPrefix) return null;
            int s = query.LastIndexOf("&sign=", StringComparison.Ordinal);
            if (s < 0 || !string.Equals(Md5Utils.GetMd5(query.Substring(0, s)), query.Substring(s + 6), StringComparison.OrdinalIgnoreCase))
                return new FileServer.Reply { Status = 403, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("bad sign") };
            var args = new Dictionary<string, string>();
            foreach (string pair in query.Substring(0, s).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            args.TryGetValue("text", out string text);
            return new FileServer.Reply { ContentType = "application/octet-stream", Body = JceUtils.Encode(Synthesize(text ?? "")) };
        }

        public static FileServer.Reply Track(string path, string query)
        {
            int seconds = 0;
            foreach (string pair in query.Split('&'))
                if (pair.StartsWith("seconds=", StringComparison.Ordinal)) int.TryParse(pair.Substring(8), out seconds);
            if (seconds <= 0) return null;
            var pcm = new List<short>();
            int note = 0;
            foreach (char c in path) note += c;
            for (int i = 0; i < seconds * 4; i++) Tone(pcm, (char)(note + i * 5));
            int rest = seconds * SampleRate - pcm.Count;
            if (rest > 0) Silence(pcm, (float)rest / SampleRate);
            else pcm.RemoveRange(seconds * SampleRate, -rest);
            return new FileServer.Reply { ContentType = "audio/wav", Body = Wav(pcm.ToArray()) };
        }

        /// <summary>A 16-bit mono WAV file of the samples.</summary>
        public static byte[] Wav(short[] pcm)
        {
            var ms = new System.IO.MemoryStream();
            var w = new System.IO.BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + pcm.Length * 2); w.Write(Encoding.ASCII.GetBytes("WAVE"));
            w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(SampleRate); w.Write(SampleRate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(pcm.Length * 2);
            foreach (short v in pcm) w.Write(v);
            w.Flush();
            return ms.ToArray();
        }

        /// <summary>The speech of a text as the server answers it.</summary>
        public static TTSCommonData Synthesize(string text)
        {
            short[] pcm = Speak(text);
            var items = new List<TTSItem>();
            for (int start = 0, seq = 0; start < pcm.Length; start += ItemSamples, seq++)
            {
                int n = Math.Min(ItemSamples, pcm.Length - start);
                var bytes = new List<byte>(n * 2);
                for (int i = 0; i < n; i++) { bytes.Add((byte)(pcm[start + i] & 0xFF)); bytes.Add((byte)((pcm[start + i] >> 8) & 0xFF)); }
                items.Add(new TTSItem { voice = bytes, seq = seq });
            }
            return new TTSCommonData
            {
                sessionId = Md5Utils.GetMd5(text + "|" + pcm.Length),
                isLast = true,
                seq = 0,
                voiceData = items,
                pcmSampleRate = SampleRate,
                clientContext = Md5Utils.GetMd5(text),
            };
        }

        /// <summary>16 kHz mono PCM: one tone per syllable, pauses for punctuation and spaces.</summary>
        public static short[] Speak(string text)
        {
            var pcm = new List<short>();
            bool inVowels = false;
            foreach (char c in text)
            {
                if (IsCjk(c) || char.IsDigit(c))
                {
                    Tone(pcm, c);
                    inVowels = false;
                }
                else if (char.IsLetter(c))
                {
                    bool vowel = "aeiouyAEIOUY".IndexOf(c) >= 0;
                    if (vowel && !inVowels) Tone(pcm, c);
                    inVowels = vowel;
                }
                else
                {
                    Silence(pcm, PauseSeconds);
                    inVowels = false;
                }
            }
            return pcm.ToArray();
        }

        static bool IsCjk(char c) => c >= 0x3400 && c <= 0x9FFF;

        static void Tone(List<short> pcm, char c)
        {
            double freq = 170 + (c % 13) * 12;
            int n = (int)(SyllableSeconds * SampleRate);
            for (int i = 0; i < n; i++)
            {
                double env = Math.Sin(Math.PI * i / n);
                pcm.Add((short)(Math.Sin(2 * Math.PI * freq * i / SampleRate) * env * 9000));
            }
            Silence(pcm, GapSeconds);
        }

        static void Silence(List<short> pcm, float seconds)
        {
            int n = (int)(seconds * SampleRate);
            for (int i = 0; i < n; i++) pcm.Add(0);
        }
    }
}
