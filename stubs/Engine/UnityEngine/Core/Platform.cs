// Stand-in for the engine's platform services: Application, Screen, SystemInfo, PlayerPrefs, Input (+Touch, KeyCode).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The folder under which the persistent, streaming, cache and data folders live; a program sets it.</summary>
        public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "appdata");
        static string Sub(string name) { string p = Path.Combine(DataFolder, name); Directory.CreateDirectory(p); return p; }
        public static string persistentDataPath => Sub("persistent");
        public static string streamingAssetsPath => Sub("streaming");
        public static string dataPath => Sub("data");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes; Unity's Screen.width and height are read-only and report the
        /// actual display or window.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get; set; } = true;
        public static string graphicsDeviceName { get; set; } = "Stand-in GPU";
        public static string deviceModel { get; set; } = "Stand-in Device";
    }

    /// <summary>Key/value store kept as JSON in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }
        /// <summary>
        /// Every SetString or SetInt rewrites the whole file at once, whereas Unity keeps changes
        /// in memory until Save or application quit.
        /// </summary>
        static void Set(string key, object value) { lock (FilePath) { Values[key] = JsonSerializer.SerializeToElement(value); Save(); } }
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32,
        A = 97, C = 99, S = 115,
        Home = 278
    }

    /// <summary>Input state is fed by a program: PressKey, QueueTouches, MouseDown/MouseMove/MouseUp.
    /// Each queued event shows during one frame; touches also drive the mouse (as on a phone).</summary>
    public static class Input
    {
        static readonly object gate = new object();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly Queue<Touch[]> pendingTouches = new Queue<Touch[]>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Touch[] touchesNow = Array.Empty<Touch>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches => (Touch[])touchesNow.Clone();
        public static int touchCount => touchesNow.Length;
        public static Touch GetTouch(int index) => touchesNow[index];
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only button 0 ever reports, and only through queued touches; in Unity buttons 1 and 2
        /// (right and middle) report too, while here any other button gives false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        /// <summary>The key is down during the next frame and up the frame after.</summary>
        public static void PressKey(KeyCode key) { lock (gate) pendingKeys.Add(key); }
        /// <summary>One frame of touches, shown during one coming frame (queued frames show in order).</summary>
        public static void QueueTouches(params Touch[] frame) { lock (gate) pendingTouches.Enqueue(frame); }
        public static void MouseDown(Vector2 pos) => QueueTouches(new Touch { position = pos, phase = TouchPhase.Began });
        public static void MouseMove(Vector2 pos) => QueueTouches(new Touch { position = pos, phase = TouchPhase.Moved });
        public static void MouseUp(Vector2 pos) => QueueTouches(new Touch { position = pos, phase = TouchPhase.Ended });

        internal static void BeginFrame()
        {
            lock (gate)
            {
                up = down;
                down = new HashSet<KeyCode>(pendingKeys);
                pendingKeys.Clear();
                touchesNow = pendingTouches.Count > 0 ? pendingTouches.Dequeue() : Array.Empty<Touch>();
            }
            mouseDown = mouseUp = false;
            if (touchesNow.Length == 0) return;
            Touch t = touchesNow[0];
            if (t.phase == TouchPhase.Began) { mouseDown = true; mouseHeld = true; }
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { mouseUp = true; mouseHeld = false; }
            mousePosition = new Vector3(t.position.x, t.position.y, 0);
        }
    }
}
