// Stands in for the configuration of the Android host app and of its backend: who is logged in, which
// bots the user has bound, the build flags the host exposes as GlobalConstants, and the addresses of the
// stand-in servers on this machine. One object with defaults; the start may override any of them.
using System.Collections.Generic;

namespace Services
{
    public class Settings
    {
        // --- the Android host ---
        /// <summary>The logged-in user's id, handed to Unity through UnityUtilInterface.onLogin.</summary>
        public string Uid = "10001";
        /// <summary>Bots bound to the user (getBindingBotList).</summary>
        public List<int> BoundBots = new List<int> { 14004, 14005 };
        /// <summary>Bots the user had bound before (getHistoryBindingBotList).</summary>
        public List<int> HistoryBots = new List<int>();
        /// <summary>GlobalConstants.isBuildForCar.</summary>
        public bool IsBuildForCar = false;
        /// <summary>GlobalConstants.isShowVoiceCard.</summary>
        public bool IsShowVoiceCard = true;
        /// <summary>GlobalDebug.ENV_SWITCH_ENBLE.</summary>
        public bool DebugLogSwitch = false;
        /// <summary>The host runs Unity as the live-wallpaper process.</summary>
        public bool IsWallPaperProcess = false;
        public bool HasMicroPermission = true;
        public bool IsMediaSilentMode = false;
        /// <summary>Location the host reports through getLbsData, in degrees × 10^6.</summary>
        public long Latitude = 22540000;
        public long Longitude = 113930000;
        /// <summary>Length of an m4a track whose duration cannot be read from the file (seconds).</summary>
        public float DefaultAudioSeconds = 5f;

        // --- the transport (NBFNetworkForUnity) ---
        /// <summary>Seconds of game time between a request and its answer.</summary>
        public float AnswerDelaySeconds = 0.1f;
        /// <summary>Answers arrive on a worker thread (as from the Java network thread) instead of the main thread.</summary>
        public bool AnswerOnWorkerThread = false;
        /// <summary>Error code the transport reports when the connection is down.</summary>
        public int TransportErrorCode = -2;

        // --- the backend ---
        /// <summary>Score a user starts with on first login, and the score granted on first login.</summary>
        public long NewUserScore = 500;
        public long FirstLoginIncome = 100;
        public long NewUserIntimacy = 0;
        /// <summary>Bot a new user starts with (the first bound bot when 0).</summary>
        public int DefaultBotId = 0;

        // --- the loopback HTTP server ---
        /// <summary>Address the file server binds (loopback only).</summary>
        public string HttpHost = "127.0.0.1";
        /// <summary>Port of the file server; 0 picks a free one.</summary>
        public int HttpPort = 0;

        // --- content ---
        /// <summary>Folder of the sample content (bot folders); default: the "data" folder beside this library.</summary>
        public string ContentFolder;
        /// <summary>Folder the served zips are built into; default: &lt;Application.DataFolder&gt;/server.</summary>
        public string ServeFolder;
        /// <summary>The host's internal folder (getInternalDir); default: &lt;Application.DataFolder&gt;/internal.</summary>
        public string InternalFolder;
    }
}
