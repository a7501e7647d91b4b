// The start: sets the engine stand-in up (data folder, platform Android), connects the Android host
// stand-in, loads the first scene and carries out the typed commands that stand for what the Android
// host and the person at the touch screen do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public class Session
    {
        public const string FirstScene = "UAMain";
        public const float FrameTime = 1f / 30;

        readonly Action<string> output;

        /// <summary>The Android host's Java side, the backend and the file server.</summary>
        public Services.ServicesHost Services { get; }

        public Session(string dataFolder, Action<string> output, Services.Settings settings = null)
        {
            this.output = output;
            Directory.CreateDirectory(dataFolder);
            Application.DataFolder = Path.GetFullPath(dataFolder);
            Application.platform = RuntimePlatform.Android;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Services = global::Services.ServicesHost.Start(settings ?? HostSettings(dataFolder));
        }

        /// <summary>The host's settings: the defaults, changed by the lines "Field=value" of &lt;data folder&gt;/host.settings
        /// (e.g. IsWallPaperProcess=true: the host runs Unity as its wallpaper process; IsBuildForCar=true).</summary>
        static Services.Settings HostSettings(string dataFolder)
        {
            var s = new Services.Settings();
            string file = Path.Combine(dataFolder, "host.settings");
            if (File.Exists(file))
                foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split('=', 2)).Where(kv => kv.Length == 2))
                {
                    var f = typeof(Services.Settings).GetField(kv[0].Trim());
                    if (f != null) f.SetValue(s, Convert.ChangeType(kv[1].Trim(), f.FieldType, CultureInfo.InvariantCulture));
                }
            return s;
        }

        /// <summary>Loads the first scene; its Init object wakes and boots the app.</summary>
        public void Start()
        {
            SceneManager.LoadScene(FirstScene);
            EngineLoop.Step(FrameTime);
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public void Wait(float seconds) => EngineLoop.Advance(seconds, FrameTime);

        /// <summary>Carries out one typed command; returns false for quit. `wait` runs frames here.</summary>
        public bool Execute(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            switch (w[0])
            {
                case "tap":
                    GameObject go = GameObject.Find(string.Join(" ", w.Skip(1)));
                    if (!UnityEngine.UI.UIInput.Tap(go)) output("tap: nothing to press at " + string.Join(" ", w.Skip(1)));
                    break;
                case "key":
                    if (w.Length > 1 && w[1] == "back") Input.PressKey(KeyCode.Escape);
                    break;
                case "touch":
                    Vector2 at = new Vector2(F(w[1]), F(w[2]));
                    Input.MouseDown(at);
                    Input.MouseUp(at);
                    break;
                case "drag":
                    Vector2 from = new Vector2(F(w[1]), F(w[2])), to = new Vector2(F(w[3]), F(w[4]));
                    // A drag that starts on a UI object also gives the event system its pointer and drag events.
                    UnityEngine.UI.UIInput.Drag(from, to, 10);
                    Input.MouseDown(from);
                    for (int i = 1; i <= 10; i++) Input.MouseMove(Vector2.Lerp(from, to, i / 10f));
                    Input.MouseUp(to);
                    break;
                case "java":
                    object ret = AndroidHost.CallProxy(w[1], w[2], w.Skip(3).Cast<object>().ToArray());
                    if (ret != null) output("java: " + ret);
                    break;
                case "mic":
                    Microphone.WavPath = w.Length > 1 ? Path.GetFullPath(w[1]) : null;
                    break;
                case "net":
                    Application.internetReachability = w[1] == "off" ? NetworkReachability.NotReachable
                        : w[1] == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
                    Services.SetNetwork(w[1] != "off");
                    break;
                case "server":
                    // `server files off|on`: the download server refuses every request (503) or serves again.
                    if (w.Length > 2 && w[1] == "files") Services.Files.Available = w[2] != "off";
                    break;
                case "pause":
                    // The app goes to the background: focus is lost, then the pause.
                    EngineLoop.SendApplicationFocus(false);
                    EngineLoop.SendApplicationPause(true);
                    break;
                case "resume":
                    EngineLoop.SendApplicationPause(false);
                    EngineLoop.SendApplicationFocus(true);
                    break;
                case "wait":
                    Wait(F(w[1]));
                    break;
                case "screen":
                    foreach (string l in UnityEngine.UI.UIInput.ScreenLines()) output(l);
                    break;
                case "quit":
                    return false;
                default:
                    output("unknown command: " + w[0]);
                    break;
            }
            return true;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}
