// Stands in for the backend's voice commands: 4000 UniSendMsg (a text, or the SILK-coded voice chunks of
// one utterance) and 4003 UniGetNextMsg (the next voice card of the media the user last asked for).
//
// The recognition is a plain stand-in computed from the input:
// - a text request is taken as the recognised text;
// - voice chunks are decoded with the app's own codec (Silk.Silk) and joined by voiceId; the audio is cut
//   into 10 ms windows, voiced windows (RMS above max(300, 15% of the loudest window)) form syllables
//   (runs of 30 ms or more) and syllables separated by 250 ms or more of silence form words. The text is
//   the phrase of VoicePhrases picked by the number of words (1 跳舞, 2 讲个笑话, 3 今天天气怎么样,
//   4 播放音乐, 5 播放新闻, 6 or more 你好); a chunk that does not end the utterance answers with that
//   phrase cut to the syllables heard so far (the partial text), the end chunk with the whole phrase.
//   No speech at all gives an empty text and the intent "" (the app's plain task) with "没听清".
// The intent is found from keywords of the text (IntentOf); the reply (speech text, TTS url on the
// TtsServer, music url, weather, emotion) is computed from the text, the audio, the request's location
// and the user's media position, which 4003 moves on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using bot;
using jce;

namespace Services
{
    public partial class Backend
    {
        /// <summary>Phrases recognised from voice, by number of words heard (index = words - 1; the last for more).</summary>
        public static readonly string[] VoicePhrases = { "跳舞", "讲个笑话", "今天天气怎么样", "播放音乐", "播放新闻", "你好" };

        /// <summary>The media the backend can play, by intent: title and text (what the TTS says) or length (music).</summary>
        public static readonly Dictionary<string, (string title, string text, int seconds)[]> Media = new Dictionary<string, (string, string, int)[]>
        {
            ["music"] = new[] { ("小星星", "", 6), ("茉莉花", "", 8), ("送别", "", 7) },
            ["fm"] = new[] { ("晚间电台", "", 9), ("清晨电台", "", 6) },
            ["news"] = new[] { ("今日要闻", "今天天气晴朗，市民出行顺利。", 0), ("科技新闻", "新的机器人学会了跳舞。", 0) },
            ["joke"] = new[] { ("笑话一则", "小明说，我的作业被狗吃了。老师说，你家没有狗。", 0), ("又一则", "为什么海是蓝的？因为鱼在里面吐泡泡。", 0) },
            ["sound"] = new[] { ("小故事", "从前有座山，山里有座庙。", 0) },
            ["ancient_poem"] = new[] { ("静夜思", "床前明月光，疑是地上霜。举头望明月，低头思故乡。", 0) },
        };

        /// <summary>What the voice commands keep per user: the media asked for last and the position in it,
        /// and the utterances being received (voiceId -> decoded PCM by chunk seq).</summary>
        public class VoiceState
        {
            public string MediaIntent = "music";
            public int MediaIndex = -1;
            // Whether the current media item plays, and where a pause left it (seconds): the 4004 controls.
            public bool Playing;
            public int Progress;
            public readonly Dictionary<string, SortedDictionary<long, short[]>> Utterances = new Dictionary<string, SortedDictionary<long, short[]>>();
        }

        readonly Dictionary<string, VoiceState> voiceStates = new Dictionary<string, VoiceState>();
        Silk.Silk voiceCodec;

        public VoiceState Voice(string uid)
        {
            uid = uid ?? "";
            if (!voiceStates.TryGetValue(uid, out VoiceState v)) voiceStates[uid] = v = new VoiceState();
            return v;
        }

        [Command(JceCmd.UniSendMsg)]
        UniSendMsgResponse UniSendMsg(UniSendMsgRequest req)
        {
            VoiceState state = Voice(settings.Uid);
            ChatMsgContent msg = req.msg ?? new ChatMsgContent();
            byte[] data = msg.data == null ? new byte[0] : msg.data.ToArray();
            if (msg.type == (int)ChatMsgType.CHAT_MSG_TYPE_TEXT)
                return Answer(req, state, Encoding.UTF8.GetString(data), null);
            if (msg.type != (int)ChatMsgType.CHAT_MSG_TYPE_VOICE)
                return new UniSendMsgResponse { ret = 1, msg = "unknown message type " + msg.type, botId = req.botId, scene = req.scene };

            UniASRVoice voice = JceUtils.Decode<UniASRVoice>(data, 0);
            if (!state.Utterances.TryGetValue(voice.voiceId ?? "", out var chunks))
                state.Utterances[voice.voiceId ?? ""] = chunks = new SortedDictionary<long, short[]>();
            chunks[voice.seq] = DecodeVoice(voice);
            short[] pcm = chunks.Values.SelectMany(c => c).ToArray();
            VoiceFeatures f = Analyse(pcm);
            if (voice.isEnd == 0)
            {
                string phrase = f.Words == 0 ? "" : VoicePhrases[Math.Min(f.Words, VoicePhrases.Length) - 1];
                return new UniSendMsgResponse
                {
                    ret = 0, msg = "", isFinalRes = 0, botId = req.botId, scene = req.scene,
                    asrText = phrase.Substring(0, Math.Min(phrase.Length, f.Syllables)),
                    contents = new List<ChatMsgContent>(),
                };
            }
            state.Utterances.Remove(voice.voiceId ?? "");
            string text = f.Words == 0 ? "" : VoicePhrases[Math.Min(f.Words, VoicePhrases.Length) - 1];
            return Answer(req, state, text, f);
        }

        [Command(JceCmd.UniGetNextMsg)]
        UniGetNextMsgResponse UniGetNextMsg(UniGetNextMsgRequest req)
        {
            VoiceState state = Voice(settings.Uid);
            string intent = state.MediaIntent;
            var list = Media[intent];
            state.MediaIndex = (state.MediaIndex + 1) % list.Length;
            var item = list[state.MediaIndex];
            return new UniGetNextMsgResponse
            {
                ret = 0, msg = "",
                contents = new List<ChatMsgContent> { VoiceCard(MediaCard(intent, item, "下一个，" + item.title)) },
                cardInfo = new UniChatCardInfo { needShow = 1, title = item.title, iconUrl = "", hasNext = list.Length > 1 },
                actionTask = new ActionTaskEx { intent = intent },
            };
        }

        // ----- recognition stand-in -----

        public class VoiceFeatures
        {
            public int Words, Syllables;
            public float Seconds, Loudness;
        }

        short[] DecodeVoice(UniASRVoice voice)
        {
            if (voice.data == null || voice.data.Count == 0) return new short[0];
            if (voiceCodec == null) voiceCodec = new Silk.Silk(16000, 16000);
            voiceCodec.Reset();
            byte[] pcm = voiceCodec.Decode(voice.data.ToArray());
            var samples = new short[pcm.Length / 2];
            for (int i = 0; i < samples.Length; i++) samples[i] = (short)(pcm[2 * i] | (pcm[2 * i + 1] << 8));
            return samples;
        }

        /// <summary>Syllables and words of 16 kHz PCM by its energy (see the top of this file).</summary>
        public static VoiceFeatures Analyse(short[] pcm)
        {
            const int window = 160;
            int n = pcm.Length / window;
            var rms = new double[n];
            for (int w = 0; w < n; w++)
            {
                double sum = 0;
                for (int i = 0; i < window; i++) { double s = pcm[w * window + i]; sum += s * s; }
                rms[w] = Math.Sqrt(sum / window);
            }
            double peak = n == 0 ? 0 : rms.Max();
            double threshold = Math.Max(300, peak * 0.15);
            var f = new VoiceFeatures { Seconds = pcm.Length / 16000f };
            // gap: silent windows since the last syllable (none before the first one).
            int run = 0, gap = -1;
            double voicedSum = 0;
            int voicedCount = 0;
            for (int w = 0; w <= n; w++)
            {
                if (w < n && rms[w] > threshold)
                {
                    run++;
                    voicedSum += rms[w];
                    voicedCount++;
                    continue;
                }
                if (run >= 3)
                {
                    if (gap < 0 || gap >= 25) f.Words++;
                    f.Syllables++;
                    gap = 0;
                }
                else if (gap >= 0) gap += run;
                run = 0;
                if (gap >= 0) gap++;
            }
            f.Loudness = voicedCount == 0 ? 0f : (float)(voicedSum / voicedCount / 32768.0);
            return f;
        }

        /// <summary>The intent of a recognised text, by its keywords.</summary>
        public static string IntentOf(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            (string word, string intent)[] keys =
            {
                ("天气", "weather"), ("下一个", "next"), ("暂停", "sys_stop"), ("停止", "sys_stop"), ("继续", "sys_resume"),
                ("音乐", "music"), ("歌", "music"), ("电台", "fm"), ("新闻", "news"), ("笑话", "joke"),
                ("跳舞", "bot_dance"), ("跳个舞", "bot_dance"), ("故事", "sound"), ("诗", "ancient_poem"),
            };
            foreach (var k in keys)
                if (text.Contains(k.word)) return k.intent;
            return "chat";
        }

        // ----- answers -----

        UniSendMsgResponse Answer(UniSendMsgRequest req, VoiceState state, string text, VoiceFeatures audio)
        {
            string intent = IntentOf(text);
            if (intent == "next") intent = state.MediaIntent;
            var rsp = new UniSendMsgResponse
            {
                ret = 0, msg = "", isFinalRes = 1, asrText = text, botId = req.botId, scene = req.scene,
                intent = intent, showInfo = "", contents = new List<ChatMsgContent>(),
                actionTask = new ActionTaskEx { intent = intent, voiceText = text },
            };
            string say;
            switch (intent)
            {
                case "":
                    say = "没听清，请再说一遍";
                    rsp.msg = "没听清";
                    rsp.contents.Add(VoiceCard(Speech(say)));
                    break;
                case "weather":
                    rsp.showInfo = Weather(req.lbsData, out say);
                    rsp.contents.Add(VoiceCard(Speech(say)));
                    break;
                case "chat":
                    // The emotion follows the input: how loud the voice was, or the text's length.
                    rsp.actionTask.chatEmotion = audio != null ? Math.Min(4, (int)(audio.Loudness * 20)) : text.Length % 5;
                    say = audio != null
                        ? "我听到你说了" + audio.Words + "句话，共" + audio.Seconds.ToString("0.0") + "秒"
                        : "你说的是" + text;
                    rsp.contents.Add(VoiceCard(Speech(say)));
                    break;
                case "bot_dance":
                    // 13: the generic dance emotion (the app picks one of the user's dances).
                    rsp.actionTask.chatEmotion = 13;
                    rsp.contents.Add(VoiceCard(Speech("好的，看我跳舞")));
                    break;
                case "sys_stop":
                case "sys_resume":
                    rsp.contents.Add(VoiceCard(new VoicePlayItem { voiceTTS = new Voice(), voiceMusic = new Voice(), voiceEffect = new Voice() }));
                    break;
                default:
                    state.MediaIntent = intent;
                    var list = Media[intent];
                    state.MediaIndex = (state.MediaIndex + 1) % list.Length;
                    var item = list[state.MediaIndex];
                    rsp.contents.Add(VoiceCard(MediaCard(intent, item, "好的，" + item.title)));
                    rsp.cardInfo = new UniChatCardInfo { needShow = 1, title = item.title, iconUrl = "", hasNext = list.Length > 1 };
                    break;
            }
            return rsp;
        }

        static ChatMsgContent VoiceCard(VoicePlayItem item) => new ChatMsgContent
        {
            msgId = Guid.NewGuid().ToString("N"),
            type = (int)ChatMsgType.CHAT_MSG_TYPE_VOICE_PLAY,
            data = new List<byte>(JceUtils.Encode(item)),
            time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
        };

        /// <summary>A card that only speaks the text (through the TTS server).</summary>
        VoicePlayItem Speech(string text) => new VoicePlayItem
        {
            voiceTTS = new Voice { tts = text, url = TtsUrl(text) },
            voiceMusic = new Voice(),
            voiceEffect = new Voice(),
        };

        /// <summary>Music and fm: an intro then the track (the host's m4a player); spoken media: the intro then its text.</summary>
        VoicePlayItem MediaCard(string intent, (string title, string text, int seconds) item, string intro)
        {
            if (item.seconds > 0)
                return new VoicePlayItem
                {
                    voiceTTS = new Voice { tts = intro, url = TtsUrl(intro) },
                    // The track starts once the intro has been spoken (whole seconds: the app divides by 1000 as ints).
                    voiceMusic = new Voice { tts = item.title, url = MediaUrl(intent, item), delayTime = IntroDelay(intro) },
                    voiceEffect = new Voice(),
                };
            return Speech(intro + "。" + item.text);
        }

        string TtsUrl(string text) => Tts.TtsPlayer.GenerateTTSUrl(text);

        /// <summary>Milliseconds from the card's start to the end of its spoken intro, rounded up to a whole second.</summary>
        static int IntroDelay(string intro) => (int)Math.Ceiling(TtsServer.Speak(intro).Length / (double)TtsServer.SampleRate + 0.5) * 1000;

        static string MediaUrl(string intent, (string title, string text, int seconds) item)
        {
            string server = Tts.TtsPlayer.ServerUrl;
            string baseUrl = server.EndsWith(TtsServer.PathPrefix, StringComparison.Ordinal) ? server.Substring(0, server.Length - TtsServer.PathPrefix.Length) : "";
            return baseUrl + TtsServer.MediaPrefix + intent + "/" + Uri.EscapeDataString(item.title) + ".m4a?seconds=" + item.seconds;
        }

        /// <summary>Today's weather at the request's location: sky and temperatures from latitude and date.</summary>
        static string Weather(LbsData lbs, out string say)
        {
            // The host reports degrees times 10^6.
            double lat = lbs?.location != null ? lbs.location.latitude / 1e6 : 30;
            int day = DateTime.Now.DayOfYear;
            string[] skies = { "晴", "多云", "小雨", "阴" };
            string sky = skies[(day + (int)Math.Abs(lat)) % skies.Length];
            int high = (int)Math.Round(38 - Math.Abs(lat) * 0.4 - Math.Abs(day - 200) * 0.08);
            int low = high - 7;
            say = "今天" + sky + "，" + low + "到" + high + "度";
            return "{\"data\":[{\"weather\":\"" + sky + "\",\"highTemperature\":\"" + high + "\",\"lowTemperature\":\"" + low + "\"}]}";
        }
    }
}
