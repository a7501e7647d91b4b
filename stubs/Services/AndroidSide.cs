// Stands in for the Android host app's Java side as the Unity C# code calls it: the GlobalConstants /
// GlobalDebug static fields, the PelnetroBridge singleton and every method C# calls on it, the network
// singleton NBFNetworkForUnity, FixAndroidPCrash, ASRListenerManager, the TTS state listener it hands the
// TtsPlayer proxy, java.lang.reflect.Array and java.util.ArrayList. Everything is registered with
// UnityEngine.AndroidHost. Calls that would show something or leave the app (toasts, reports, jumps) are
// printed to the log as "[host] ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using jce;
using UnityEngine;

namespace Services
{
    public class AndroidSide
    {
        public const string BridgeClass = "PelnetroBridge";

        readonly Settings settings;
        readonly Catalogue catalogue;
        readonly Action<string> log;

        /// <summary>The Java objects handed out by getInstance.</summary>
        public AndroidJavaObject Bridge { get; }
        public Transport Transport { get; }
        public M4aPlayer Player { get; }
        /// <summary>The proxies C# registered through the set*Interface / set* calls, by method name.</summary>
        public Dictionary<string, AndroidJavaProxy> Interfaces { get; } = new Dictionary<string, AndroidJavaProxy>();
        /// <summary>Answers of getRobotInfo(key) ("robotRolesInfo", "robotAbilityInfo"); computed when missing.</summary>
        public Dictionary<string, string> RobotInfo { get; } = new Dictionary<string, string>();

        public AndroidSide(Settings settings, Catalogue catalogue, Backend backend, Action<string> log = null)
        {
            this.settings = settings;
            this.catalogue = catalogue;
            this.log = log ?? (s => Debug.Log(s));
            Bridge = AndroidHost.Wrap(new object(), BridgeClass);
            Transport = new Transport(settings, backend, Say);
            Player = new M4aPlayer(settings, Say);
            // The host's cloud settings kept as files: data/host/<key>.json answers getRobotInfo(key).
            string hostDir = Path.Combine(settings.ContentFolder ?? "", "host");
            if (Directory.Exists(hostDir))
                foreach (string f in Directory.GetFiles(hostDir, "*.json"))
                    RobotInfo[Path.GetFileNameWithoutExtension(f)] = File.ReadAllText(f).Replace("{server}", catalogue.BaseUrl);
        }

        void Say(string line)
        {
            log("[host] " + line);
        }

        static string Args(object[] a) => string.Join(", ", a.Select(x => x is AndroidJavaObject jo ? jo.ToString() : x is Array arr ? "[" + string.Join(", ", arr.Cast<object>()) + "]" : x?.ToString() ?? "null"));

        void On(string method, Func<object[], object> answer) => AndroidHost.Register(BridgeClass, method, (self, args) => answer(args));
        void Print(string method) => On(method, a => { Say(method + "(" + Args(a) + ")"); return null; });
        void Keep(string method) => On(method, a =>
        {
            if (a.Length > 0 && a[0] is AndroidJavaProxy p) Interfaces[method] = p;
            Say(method + "(" + (a.Length > 0 ? a[0]?.GetType().Name : "") + ")");
            return null;
        });

        /// <summary>Registers everything with AndroidHost.</summary>
        public void Install()
        {
            AndroidHost.SetStaticField("GlobalConstants", "isBuildForCar", settings.IsBuildForCar);
            AndroidHost.SetStaticField("GlobalConstants", "isShowVoiceCard", settings.IsShowVoiceCard);
            AndroidHost.SetStaticField("GlobalDebug", "ENV_SWITCH_ENBLE", settings.DebugLogSwitch);

            AndroidHost.Register(BridgeClass, "getInstance", (self, a) => Bridge);
            JavaTasks.Install();

            // Proxies C# hands over; UnityUtilInterface also learns who is logged in.
            foreach (string m in new[] { "setASRUnityInterface", "setModelAnimator", "setNetWorkUnityInterface",
                "setTaskManagerUnityInterface", "setAvatarInfoChangeInterface", "setAndroidMediaPlayerInterface", "setWallPaperUnityInterface" })
                Keep(m);
            // The TTS player proxy gets the host's listener at once, which prints the states it is told.
            const string ttsListener = "TtsStateListener";
            AndroidHost.Register(ttsListener, "onTtsStateChange", (self, a) => { Say(ttsListener + ".onTtsStateChange(" + Args(a) + ")"); return null; });
            On("setTtsPlayer", a =>
            {
                var p = a[0] as AndroidJavaProxy;
                Interfaces["setTtsPlayer"] = p;
                Say("setTtsPlayer(" + p?.GetType().Name + ") -> setListener(" + ttsListener + ")");
                p?.Invoke("setListener", new object[] { AndroidHost.Wrap(new object(), ttsListener) });
                return null;
            });
            On("setUnityUtilInterface", a =>
            {
                var p = a[0] as AndroidJavaProxy;
                Interfaces["setUnityUtilInterface"] = p;
                Say("setUnityUtilInterface(" + p?.GetType().Name + ") -> onLogin(" + settings.Uid + ")");
                p?.Invoke("onLogin", new object[] { settings.Uid });
                return null;
            });

            // What the host shows or reports.
            foreach (string m in new[] { "showMainFrame", "hideMainfFrame", "finishAvatarPage", "reportActionUnity", "showToastLong", "showToastShort",
                "jumpToPage", "jumpToBindActvity", "jumpToActivity", "handleMediaMsg", "loadAvatarFinish", "beaconReport", "setEntranceRedPoint",
                "setWallPaper", "notifyRoleChange", "markReady", "markWallPaperPreviewReady" })
                Print(m);

            // Questions C# asks.
            On("getInternalDir", a => settings.InternalFolder);
            On("isWallPaperProcess", a => settings.IsWallPaperProcess);
            On("hasMicroPermission", a => settings.HasMicroPermission);
            On("isMediaSilentMode", a => settings.IsMediaSilentMode);
            On("getBindingBotList", a => new JavaList(settings.BoundBots.Select(b => (object)new JavaInteger(b))));
            On("getHistoryBindingBotList", a => new JavaList(settings.HistoryBots.Select(b => (object)new JavaInteger(b))));
            On("getRobotCardsInfo", a => CardsJson());
            On("getRobotInfo", a => RobotInfo.TryGetValue(a[0] as string ?? "", out string s) ? s : DefaultRobotInfo(a[0] as string));
            On("getLbsData", a => new JavaBytes(JceUtils.Encode(new LbsData
            {
                location = new LbsLocation { latitude = settings.Latitude, longitude = settings.Longitude, time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                cells = new List<LbsCell>(),
                wifis = new List<LbsWifiMac>(),
            })));

            // The host's m4a player.
            On("playAudioInAndroid", a => { Player.Play(a[0] as string, Interfaces.TryGetValue("setAndroidMediaPlayerInterface", out var p) ? p : null); return null; });
            On("stopAudioInAndroid", a => { Player.Stop(); return null; });
            On("pauseAudioInAndroid", a => { Player.Pause(); return null; });
            On("resumeAudioInAndroid", a => { Player.Resume(); return null; });
            On("isPlayingAudioInAndroid", a => Player.IsPlaying);

            // The network singleton.
            AndroidHost.Register("NBFNetworkForUnity", "getInstance", (self, a) => AndroidHost.Wrap(Transport, "NBFNetworkForUnity"));
            AndroidHost.Register("NBFNetworkForUnity", "sendRequest", (self, a) =>
            {
                Transport.sendRequest(Convert.ToInt32(a[0]), a[1] as byte[], Interfaces.TryGetValue("setNetWorkUnityInterface", out var p) ? p : null);
                return null;
            });

            AndroidHost.Register("FixAndroidPCrash", "TryFix", (self, a) => true);

            // The host's recognition listener: C# reports results to it.
            const string asr = "ASRListenerManager";
            AndroidHost.Register(asr, "getInstance", (self, a) => AndroidHost.Wrap(new object(), asr));
            foreach (string m in new[] { "handleASRFailed", "handleASRSilentTimeOut", "handleASRStopRecord", "handleASRSuccessed", "handleASRTotalTimeOut", "handleTTSFinished" })
            {
                string method = m;
                AndroidHost.Register(asr, method, (self, a) => { Say("ASRListenerManager." + method + "(" + Args(a) + ")"); return null; });
            }

            // java.lang.reflect.Array and java.util.ArrayList as C# builds them.
            AndroidHost.Register("java.lang.reflect.Array", "newInstance", (self, a) => AndroidHost.Wrap(new string[Convert.ToInt32(a[1])], "java.lang.String[]"));
            AndroidHost.Register("java.lang.reflect.Array", "set", (self, a) =>
            {
                var arr = (AndroidHost.Unwrap(a[0] as AndroidJavaObject) ?? a[0]) as string[];
                object v = a[2] is AndroidJavaObject jo ? AndroidHost.Unwrap(jo) : a[2];
                if (arr != null) arr[Convert.ToInt32(a[1])] = v?.ToString();
                return null;
            });
            AndroidHost.RegisterConstructor("java.util.ArrayList", a => new JavaList());

            EngineLoop.AfterFrame += Pump;
        }

        /// <summary>Stops answering (answers still pending are dropped).</summary>
        public void Uninstall() => EngineLoop.AfterFrame -= Pump;

        void Pump()
        {
            Transport.Pump();
            Player.Pump();
        }

        /// <summary>The bots the host offers as cards: every bot of the catalogue, its card image on the file server.</summary>
        string CardsJson() =>
            "{\"isOpen\":1,\"botlist\":[" + string.Join(",", catalogue.Bots.Keys.Select(id =>
                "{\"botId\":" + id + ",\"url\":\"" + catalogue.BaseUrl + "/img/card" + id + ".png\"}")) + "]}";

        string DefaultRobotInfo(string key)
        {
            if (key == "robotRolesInfo")
                return "{\"botlist\":[" + string.Join(",", catalogue.Bots.Values.Select(b =>
                    "{\"botId\":" + b.BotId +
                    ",\"roleUrl\":\"" + catalogue.BaseUrl + "/img/role" + b.BotId + ".png\"" +
                    ",\"roleUrlLock\":\"" + catalogue.BaseUrl + "/img/role" + b.BotId + "_lock.png\"" +
                    ",\"roleDetailUrl\":\"" + catalogue.BaseUrl + "/img/detail" + b.BotId + ".png\"" +
                    ",\"roleDetailUrlLock\":\"" + catalogue.BaseUrl + "/img/detail" + b.BotId + "_lock.png\"" +
                    ",\"nickName\":" + System.Text.Json.JsonSerializer.Serialize(b.NickName ?? b.BotId.ToString()) +
                    ",\"resName\":" + System.Text.Json.JsonSerializer.Serialize(b.ResName ?? "") + "}")) + "]}";
            if (key == "robotAbilityInfo")
                return "{\"abilitylist\":[]}";
            return "";
        }
    }
}
