using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>Voice from the program's start: the record button, the microphone's WAV, the backend's
    /// recognition stand-in (it counts words by energy: 3 words ask for the weather), the reply's task and
    /// TTS; the silence time-out and the length cap; cancelling while recording.</summary>
    public class VoiceTests
    {
        // The recognition stand-in hears a word as a voiced run of 30 ms or more after 250 ms of silence.
        const double Word = 0.3, Gap = 0.4;

        /// <summary>A 16 kHz mono WAV: silence, then each part's seconds of a 220 Hz tone (true) or silence (false).</summary>
        static string Wav(string folder, string name, params (double seconds, bool tone)[] parts)
        {
            var samples = new List<short>();
            foreach (var (seconds, tone) in parts)
                for (int k = 0; k < (int)(seconds * 16000); k++)
                    samples.Add(tone ? (short)(12000 * Math.Sin(2 * Math.PI * 220 * k / 16000)) : (short)0);
            string path = Path.Combine(folder, name);
            using var w = new BinaryWriter(File.Create(path));
            w.Write("RIFF"u8.ToArray()); w.Write(36 + samples.Count * 2); w.Write("WAVEfmt "u8.ToArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
            w.Write("data"u8.ToArray()); w.Write(samples.Count * 2);
            foreach (short s in samples) w.Write(s);
            return path;
        }

        static (double, bool)[] Words(int n, double tail = 1.5)
        {
            var parts = new List<(double, bool)> { (0.5, false) };
            for (int i = 0; i < n; i++) { parts.Add((Word, true)); parts.Add((Gap, false)); }
            parts.Add((tail, false));
            return parts.ToArray();
        }

        static int At(string log, string text, int from = 0)
        {
            int i = log.IndexOf(text, from, StringComparison.Ordinal);
            Assert.True(i >= 0, "missing after " + from + ": " + text);
            return i;
        }

        [Fact]
        public void SpeechShowsItsTextWhileSpeakingThenTheWeatherTaskSpeaksTheServersForecastAndIdleFollows()
        {
            string data = HostRun.NewDataFolder();
            string wav = Wav(data, "three.wav", Words(3));

            string log = HostRun.Run(data, $"wait 6\nmic {wav}\ntap Canvas/VoiceBtn\nwait 9\nscreen\njava TtsPlayer play C#\nwait 3");

            int press = At(log, "=====OnClickRecordBtn====");
            // Partial text from the server while the words come in, before the final answer.
            int partial = At(log, "[xyz---unity---VoiceEffect-->] ShowText----今天天", press);
            int spokeEnd = At(log, "Vad Check Finish Status is End", partial);
            int final = At(log, "OnASRSuccess--effect---今天天气怎么样, isFinish--->True", spokeEnd);
            // The forecast the server computed is what the weather task's card speaks.
            Match info = Regex.Match(log.Substring(final), @"-intent-->weather-showInfo-->\{""data"":\[\{""weather"":""(\S+?)"",""highTemperature"":""(-?\d+)"",""lowTemperature"":""(-?\d+)""");
            Assert.True(info.Success, log.Substring(final));
            int task = At(log, "onTaskStart WeatherActionTask", final);
            At(log, "TYPE_TTS_ONLY-tts text->今天" + info.Groups[1].Value + "，" + info.Groups[3].Value + "到" + info.Groups[2].Value + "度", final);
            int played = At(log, "[TtsPlayer] tts 1 plays", task);
            Assert.Matches(@"\[http\] GET /ttscommon\?\S+ -> 200 \d+ bytes", log.Substring(task, played - task));
            // The host's listener, set when the TTS proxy was registered, is told the speech's states.
            At(log, "[host] TtsStateListener.onTtsStateChange(1, 3)", At(log, "[host] TtsStateListener.onTtsStateChange(1, 1)", task));
            int finished = At(log, "HandleTTSFinished isSuccessed True", played);
            int stopped = At(log, "onTaskStop WeatherActionTask", finished);
            At(log, "m_canGoToLongIdle--->idle animation", stopped);
            // The effect's fade-out clip ends in the event that hides it and gives the scene back its
            // buttons and touch.
            int hidden = At(log, "hide all-----", At(log, "[xyz---unity---VoiceEffect-->] FadeOut", final));
            string screen = log.Substring(At(log, "\nCanvas", hidden));
            Assert.DoesNotContain("Canvas/VoiceEffect(Clone)/Effect", screen);
            Assert.Contains("UICanvas/ShopBtn", screen);
            // Text the host speaks is escaped into the signed address, so a "#" does not cut it short.
            At(log, "[host] TtsStateListener.onTtsStateChange(2, 3)", At(log, "&text=C%23&", hidden));
        }

        [Fact]
        public void NoSpeechGivesTheSilencePromptAndSendsNothingWhileLongSpeechIsCutAtTheCap()
        {
            string quiet = HostRun.NewDataFolder(), talker = HostRun.NewDataFolder();
            // Syllables 200 ms apart keep the voice check in speech for 17 s, past the 15 s cap.
            var parts = new List<(double, bool)> { (0.5, false) };
            while (parts.Sum(p => p.Item1) < 17.5) { parts.Add((0.3, true)); parts.Add((0.2, false)); }
            string wav = Wav(talker, "long.wav", parts.ToArray());

            // No WAV named: the microphone hears silence.
            var silent = Task.Run(() => HostRun.Run(quiet, "wait 6\ntap Canvas/VoiceBtn\nwait 15"));
            var capped = Task.Run(() => HostRun.Run(talker, $"wait 6\nmic {wav}\ntap Canvas/VoiceBtn\nwait 18"));
            string log = silent.Result, longLog = capped.Result;

            int press = At(log, "=====OnClickRecordBtn====");
            int timeout = At(log, "[ASRManager] Vad Check Timeout", press);
            At(log, "------OnASRSilentTimeOut--------", timeout);
            int prompt = At(log, "LocalAudioPlayer] path = Audio/asrTimeOut", timeout);
            At(log, "play local mp3 finish and unload", prompt);
            At(log, "[xyz---unity---VoiceEffect-->] FadeOut", timeout);
            Assert.DoesNotContain("[server] cmd 4000", log);
            Assert.DoesNotContain("at LocalAudioPlayer", log);

            int cap = At(longLog, "vad mTotalBytesCount > mMaxBlocks");
            At(longLog, "isFinalRes=1", cap);
            int stop = At(longLog, "StopRecord===>True", cap);
            // The microphone would still hear syllables after the cap, but nothing more is sent.
            Assert.DoesNotContain("sendRequest seqId", longLog.Substring(stop));
        }

        [Fact]
        public void TheEffectsStopAndTheBackKeySendTheEndPacketWhileAppPauseDropsTheUtterance()
        {
            string data = HostRun.NewDataFolder();
            string wav = Wav(data, "three.wav", Words(3));
            string speak = $"mic {wav}\ntap Canvas/VoiceBtn\nwait 2.5\n";

            string log = HostRun.Run(data, "wait 6\n" + speak + "key back\nwait 5\n"
                + speak + "tap Canvas/VoiceEffect(Clone)/Effect/Bg\nwait 5\n" + speak + "pause\nwait 2\nscreen");

            string[] presses = log.Split("=====OnClickRecordBtn====");
            Assert.Equal(4, presses.Length);
            // The effect hidden after the first utterance is the one the next presses show again.
            Assert.Single(Regex.Matches(log, "====InitVoiceEffect====="));
            // The back key and the effect's stop: what was heard is sent with an end packet, the effect
            // is hidden, the answer's task runs and the avatar goes back to idle.
            foreach (var (part, how) in new[] { (presses[1], "InterruptASR"), (presses[2], "OnClickStopRecord") })
            {
                int cancel = At(part, how);
                int end = At(part, "ForceSendEnd", cancel);
                Assert.Matches(@"CreateAsrVoice voiceId \w+ voice length: 0 voice\.offset: \d+ isEnd True", part.Substring(end));
                At(part, "hide all-----", end);
                At(part, "StopAll--mIsRecord-True", end);
                int final = At(part, "isFinish--->True", end);
                At(part, "m_canGoToLongIdle--->idle animation", At(part, "onTaskStop WeatherActionTask", final));
            }
            // App pause: recording stops and is cleared, nothing more is sent, the effect is gone.
            string paused = presses[3];
            int lost = At(paused, "[xmq--unity--RecordBtn ] hasFocus---->False");
            Assert.DoesNotContain("ForceSendEnd", paused);
            At(paused, "clear data111", lost);
            Assert.DoesNotContain("sendRequest seqId", paused.Substring(lost));
            Assert.DoesNotContain("Canvas/VoiceEffect(Clone)/Effect/Text", paused.Substring(lost));
        }

        [Fact]
        public void PlayMusicSpeaksTheIntroThenTheHostPlaysTheTrackAndNextAsksTheServerForTheNextCard()
        {
            string data = HostRun.NewDataFolder();
            string wav = Wav(data, "four.wav", Words(4));

            string log = HostRun.Run(data, $"wait 6\nmic {wav}\ntap Canvas/VoiceBtn\nwait 14\ntap Canvas/MusicPannel(Clone)/NextBtn\nwait 4");

            int task = At(log, "onTaskStart ContinuousPlayActionTask", At(log, "isFinish--->True"));
            int intro = At(log, "TYPE_TTS_MUSIC_MIX-tts text->好的，小星星", task);
            // The track starts after the intro has been spoken, on the host's player, and its end
            // (the host's onFinishM4aAudio) completes the card and the task.
            int spoken = At(log, "mix--tts id 1 current id 1 code 2", intro);
            string first = "/media/music/" + Uri.EscapeDataString("小星星") + ".m4a";
            // The host's player fetches the track and plays it for the length served.
            int play = At(log, "[host] m4a play ", At(log, "[http] GET " + first + "?seconds=6 -> 200", spoken));
            Assert.Contains(first + "?seconds=6 (6.0 s)", log.Substring(play, 200));
            int done = At(log, "[host] m4a finished ", play);
            At(log, "[CompositePlayer] voice complete http", done);
            int stopped = At(log, "onTaskStop ContinuousPlayActionTask", At(log, "state is complete True", done));
            int next = At(log, "[server] cmd 4003 UniGetNextMsgRequest", At(log, "--next song--", stopped));
            At(log, "TYPE_TTS_MUSIC_MIX-tts text->下一个，茉莉花", next);
            At(log, "[host] m4a play ", next);
            Assert.Contains("/media/music/" + Uri.EscapeDataString("茉莉花") + ".m4a", log.Substring(next));
        }
    }
}
