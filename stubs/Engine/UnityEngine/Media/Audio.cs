// Stand-in for the engine's audio: AudioClip (samples kept in memory, or pulled from a reader
// callback), AudioSource (plays as frames pass; nothing is heard), Microphone (a device fed from a
// WAV file that the program names, silence otherwise), AudioType.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AudioType declares many more formats; this stub declares only these three, with
    /// Unity's values.
    /// </summary>
    public enum AudioType { UNKNOWN = 0, MPEG = 13, WAV = 20 }
    /// <summary>
    /// Only BlackmanHarris is declared, with Unity's value 5; Unity also has Rectangular, Triangle,
    /// Hamming, Hanning and Blackman. Any other value cast to FFTWindow is weighted as rectangular
    /// (1) by Window below.
    /// </summary>
    public enum FFTWindow { BlackmanHarris = 5 }

    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        float[] data;
        internal PCMReaderCallback reader;
        internal PCMSetPositionCallback setPosition;
        internal Action beforeRead;

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        // A blank clip (audio art is not shipped).
        AudioClip() { data = new float[0]; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            Create(name, lengthSamples, channels, frequency, stream, null, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) =>
            Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        /// <summary>
        /// The stream flag is ignored here: a clip with a reader is pulled from it in blocks while
        /// an AudioSource plays it (see Tick). In Unity, when stream is false, the reader is called
        /// once up front to fill the whole clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream,
            PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive");
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                data = new float[lengthSamples * channels], reader = pcmreadercallback, setPosition = pcmsetpositioncallback
            };
        }

        // Interleaved samples from offsetSamples on, wrapping at the end as the engine does.
        public bool GetData(float[] data, int offsetSamples)
        {
            beforeRead?.Invoke();
            if (this.data == null || data == null || this.data.Length == 0) return false;
            int start = ((offsetSamples % samples) + samples) % samples * channels;
            lock (this.data)
                for (int i = 0; i < data.Length; i++) data[i] = this.data[(start + i) % this.data.Length];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (this.data == null || data == null || this.data.Length == 0) return false;
            int start = ((offsetSamples % samples) + samples) % samples * channels;
            lock (this.data)
                for (int i = 0; i < data.Length; i++) this.data[(start + i) % this.data.Length] = data[i];
            return true;
        }

        public bool LoadAudioData()
        {
            // Unity reloads the clip's own samples, but this stub gives back a buffer of silence
            // after UnloadAudioData. A clip with a reader keeps no buffer at all, so GetData and
            // SetData then return false and Sample gives 0.
            if (data == null && reader == null) data = new float[samples * channels];
            return true;
        }
        public bool UnloadAudioData()
        {
            data = null;
            return true;
        }

        internal float Sample(int frame, int channel)
        {
            float[] d = data;
            if (d == null || d.Length == 0) return 0f;
            int i = frame * channels + Math.Min(channel, channels - 1);
            return i >= 0 && i < d.Length ? d[i] : 0f;
        }

        /// <summary>A clip from WAV bytes (PCM 8/16/24/32-bit or float), or null when they are not a WAV file.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            if (!Wav.Read(wav, out float[] pcm, out int ch, out int rate)) return null;
            var clip = new AudioClip { name = name, channels = ch, frequency = rate, samples = pcm.Length / ch, data = pcm };
            return clip;
        }

        /// <summary>A clip whose length is read from MPEG audio frame headers; its samples are silence.</summary>
        internal static AudioClip FromMpeg(string name, byte[] mp3)
        {
            if (!Wav.MpegLength(mp3, out int frames, out int rate, out int ch)) return null;
            return new AudioClip { name = name, channels = ch, frequency = rate, samples = frames, data = new float[frames * ch] };
        }
    }

    internal static class Wav
    {
        public static bool Read(byte[] b, out float[] pcm, out int channels, out int rate)
        {
            pcm = null; channels = 1; rate = 16000;
            if (b == null || b.Length < 12 || b[0] != 'R' || b[1] != 'I' || b[2] != 'F' || b[3] != 'F' || b[8] != 'W' || b[9] != 'A') return false;
            int bits = 16, format = 1, pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                int body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(b, body);
                    channels = Math.Max(1, (int)BitConverter.ToInt16(b, body + 2));
                    rate = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToInt16(b, body + 14);
                }
                else if (id == "data")
                {
                    int len = Math.Min(size < 0 ? int.MaxValue : size, b.Length - body);
                    int bytes = bits / 8;
                    int n = len / bytes;
                    pcm = new float[n - n % channels];
                    for (int i = 0; i < pcm.Length; i++)
                    {
                        int p = body + i * bytes;
                        switch (bits)
                        {
                            case 8: pcm[i] = (b[p] - 128) / 128f; break;
                            case 16: pcm[i] = BitConverter.ToInt16(b, p) / 32768f; break;
                            case 24: pcm[i] = ((b[p] << 8 | b[p + 1] << 16 | b[p + 2] << 24) >> 8) / 8388608f; break;
                            case 32: pcm[i] = format == 3 ? BitConverter.ToSingle(b, p) : BitConverter.ToInt32(b, p) / 2147483648f; break;
                        }
                    }
                    return true;
                }
                pos = body + size + (size & 1);
            }
            return false;
        }

        static readonly int[] Bitrates1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        static readonly int[] Bitrates2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        static readonly int[] Rates = { 44100, 48000, 32000 };

        // Counts MPEG-1/2 layer III frames: samples = frames * samples per frame.
        public static bool MpegLength(byte[] b, out int samples, out int rate, out int channels)
        {
            samples = 0; rate = 0; channels = 1;
            if (b == null) return false;
            int pos = 0;
            if (b.Length > 10 && b[0] == 'I' && b[1] == 'D' && b[2] == '3')
                pos = 10 + (b[6] << 21 | b[7] << 14 | b[8] << 7 | b[9]);
            while (pos + 4 <= b.Length)
            {
                if (b[pos] != 0xFF || (b[pos + 1] & 0xE0) != 0xE0) { pos++; continue; }
                int version = (b[pos + 1] >> 3) & 3;
                int bitrateIndex = b[pos + 2] >> 4, rateIndex = (b[pos + 2] >> 2) & 3, padding = (b[pos + 2] >> 1) & 1;
                if (version == 1 || bitrateIndex == 0 || bitrateIndex == 15 || rateIndex == 3) { pos++; continue; }
                bool mpeg1 = version == 3;
                int r = Rates[rateIndex] >> (mpeg1 ? 0 : version == 2 ? 1 : 2);
                int kbps = (mpeg1 ? Bitrates1 : Bitrates2)[bitrateIndex];
                int perFrame = mpeg1 ? 1152 : 576;
                int frameLen = perFrame / 8 * kbps * 1000 / r + padding;
                if (frameLen <= 4) { pos++; continue; }
                rate = r;
                channels = (b[pos + 3] >> 6) == 3 ? 1 : 2;
                samples += perFrame;
                pos += frameLen;
            }
            return samples > 0;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> live = new List<AudioSource>();
        static bool hooked;

        readonly List<(AudioClip clip, float time)> oneShots = new List<(AudioClip, float)>();
        AudioClip clipValue;
        bool playing, paused;
        float position;

        public float volume = 1f;
        public bool loop;
        public bool mute;

        public AudioSource()
        {
            lock (live)
            {
                live.Add(this);
                if (!hooked) { hooked = true; EngineLoop.AfterFrame += TickAll; }
            }
        }

        public AudioClip clip
        {
            get => clipValue;
            set { if (!ReferenceEquals(clipValue, value)) { clipValue = value; playing = paused = false; position = 0f; } }
        }
        public bool isPlaying => (playing && !paused) || oneShots.Count > 0;
        int timeSamples => clipValue == null ? 0 : (int)(position * clipValue.frequency);

        public void Play()
        {
            if (clipValue == null) return;
            playing = true; paused = false; position = 0f;
            clipValue.setPosition?.Invoke(0);
        }
        public void Stop() { playing = paused = false; position = 0f; oneShots.Clear(); }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() => paused = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale is ignored and the one-shot is never mixed into GetOutputData; it only keeps
        /// isPlaying true until its clip's length has passed (see Tick). Unity plays it at volume
        /// times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) oneShots.Add((clip, 0f)); }

        // The samples now being played (mono mix of the channel asked for), zeros when silent.
        public void GetOutputData(float[] samples, int channel)
        {
            // Only the current clip is read, scaled by volume and ending at the play position,
            // whereas Unity returns the source's actual mixed output.
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying || mute || clipValue == null) return;
            clipValue.beforeRead?.Invoke();
            int end = timeSamples;
            for (int i = 0; i < samples.Length; i++)
                samples[i] = clipValue.Sample(end - samples.Length + i, channel) * volume;
        }

        // Magnitudes of a DFT of the last 2*N output samples (N = samples.Length, a power of two).
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length;
            var input = new float[n * 2];
            GetOutputData(input, channel);
            for (int i = 0; i < input.Length; i++) input[i] *= Window(window, i, input.Length);
            for (int k = 0; k < n; k++)
            {
                double re = 0, im = 0;
                for (int t = 0; t < input.Length; t++)
                {
                    double a = 2 * Math.PI * k * t / input.Length;
                    re += input[t] * Math.Cos(a);
                    im -= input[t] * Math.Sin(a);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / input.Length);
            }
        }

        static float Window(FFTWindow w, int i, int n)
        {
            double x = 2 * Math.PI * i / (n - 1);
            switch (w)
            {
                case FFTWindow.BlackmanHarris: return (float)(0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x));
                default: return 1f;
            }
        }

        static void TickAll()
        {
            AudioSource[] all;
            lock (live) { live.RemoveAll(a => a.destroyed); all = live.ToArray(); }
            foreach (AudioSource a in all)
            {
                if (a.owner == null || !a.enabled || !a.owner.activeInHierarchy) continue;
                try { a.Tick(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e, a); }
            }
        }

        void Tick(float dt)
        {
            float step = dt;
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                var s = oneShots[i];
                if (s.time + step >= s.clip.length) oneShots.RemoveAt(i);
                else oneShots[i] = (s.clip, s.time + step);
            }
            if (!playing || paused || clipValue == null) return;
            AudioClip c = clipValue;
            if (c.reader != null)
            {
                // A streamed clip is pulled from its reader as it plays.
                int frames = (int)((position + step) * c.frequency) - (int)(position * c.frequency);
                if (frames > 0)
                {
                    var buffer = new float[frames * c.channels];
                    c.reader(buffer);
                    c.SetData(buffer, (int)(position * c.frequency));
                }
            }
            position += step;
            if (position < c.length) return;
            if (loop && c.length > 0f)
            {
                position %= c.length;
                c.setPosition?.Invoke(timeSamples);
            }
            else { playing = false; position = 0f; }
        }
    }

    /// <summary>The one microphone: it hears the WAV file a program names in <see cref="WavPath"/>
    /// (from its start, as real time passes), and silence when none is set or the file is used up.</summary>
    public static class Microphone
    {
        const string DeviceName = "Microphone";
        static readonly object gate = new object();
        static string wavPath;
        static float[] source = new float[0];
        static int sourceRate = 16000, sourcePos;
        static AudioClip recording;
        static bool looping;
        // The microphone hears as the frame loop's clock passes (Time.realtimeSinceStartup), so a run
        // that steps frames faster or slower than the wall clock still hears the file at its pace.
        static float startTime;
        static long written;

        public static string WavPath
        {
            get => wavPath;
            set
            {
                lock (gate)
                {
                    wavPath = value;
                    source = new float[0];
                    sourcePos = 0;
                    if (string.IsNullOrEmpty(value)) return;
                    if (Wav.Read(File.ReadAllBytes(value), out float[] pcm, out int ch, out int rate))
                    {
                        source = new float[pcm.Length / ch];
                        for (int i = 0; i < source.Length; i++) source[i] = pcm[i * ch];
                        sourceRate = rate;
                    }
                    else Debug.LogError("Microphone: not a WAV file: " + value);
                }
            }
        }

        /// <summary>
        /// Always the single name "Microphone", while Unity lists the machine's recording devices.
        /// </summary>
        public static string[] devices => new[] { DeviceName };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            lock (gate)
            {
                // The device name is ignored here, as in End, IsRecording and GetPosition, so any
                // name records from the same WAV-fed device. Unity uses the named device, or the
                // default one for null.
                recording = AudioClip.Create(DeviceName, Math.Max(1, lengthSec * frequency), 1, frequency, false);
                recording.beforeRead = Fill;
                looping = loop;
                written = 0;
                startTime = Time.realtimeSinceStartup;
                return recording;
            }
        }

        public static void End(string deviceName)
        {
            lock (gate)
            {
                Fill();
                if (recording != null) recording.beforeRead = null;
                recording = null;
            }
        }

        public static bool IsRecording(string deviceName)
        {
            lock (gate) { Fill(); return recording != null; }
        }

        public static int GetPosition(string deviceName)
        {
            lock (gate)
            {
                Fill();
                if (recording == null) return 0;
                return (int)(written % recording.samples);
            }
        }

        // Writes the samples that real time has produced since the last call.
        static void Fill()
        {
            lock (gate)
            {
                AudioClip clip = recording;
                if (clip == null) return;
                long due = (long)((Time.realtimeSinceStartup - startTime) * (double)clip.frequency);
                if (!looping && due > clip.samples) due = clip.samples;
                if (due <= written) return;
                var chunk = new float[due - written];
                double ratio = (double)sourceRate / clip.frequency;
                for (int i = 0; i < chunk.Length; i++)
                {
                    int s = sourcePos + (int)(i * ratio);
                    chunk[i] = s < source.Length ? source[s] : 0f;
                }
                sourcePos += (int)(chunk.Length * ratio);
                clip.SetData(chunk, (int)(written % clip.samples));
                written = due;
                if (!looping && written >= clip.samples) { clip.beforeRead = null; recording = null; }
            }
        }
    }
}
