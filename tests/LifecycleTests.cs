using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using jce;
using Xunit;

namespace Tests
{
    /// <summary>The app's life from its start: the back key, pause and resume, losing the network, the host's
    /// calls into Unity (media control through the backend's 4004), and the wallpaper process.</summary>
    public class LifecycleTests
    {
        const string MainScreen = "wait 8\n";

        static int Count(string log, string s) => Regex.Matches(log, Regex.Escape(s)).Count;

        static int After(string log, string s, int from)
        {
            int i = log.IndexOf(s, from < 0 ? 0 : from, System.StringComparison.Ordinal);
            Assert.True(from >= 0 && i >= 0, "missing after " + from + ": " + s + "\n" + log);
            return i;
        }

        [Fact]
        public void BackKeyClosesTheNewestPanelFirstThenLeavesTheAvatarPage()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(),
                MainScreen + "tap UICanvas/ShopBtn\nwait 1\nkey back\nwait 1\nscreen\nkey back\nwait 1");

            // The shop registered last, so it takes the first back key and the page stays.
            int first = After(log, "keyevent o = StorePanel (StorePanel)", 0);
            int second = After(log, "physics back btn down", first + 1);
            string between = log.Substring(first, second - first);
            Assert.DoesNotContain("finishAvatarPage", between);
            Assert.DoesNotContain("\nUICanvas/StorePanel", between);
            Assert.Contains("\nUICanvas/ShopBtn", between);
            // No listener takes the second: the exit flow reports, stops speech and tasks, and asks the host to close.
            int exit = After(log, "====OnClickBackBtn====", second);
            int report = After(log, "[host] beaconReport(Avatar_intimacy, homepage, , intimacy_enter", exit);
            After(log, "[host] reportActionUnity(300101, 301501, , 04, , , 200, )", report);
            After(log, "[host] finishAvatarPage()", report);
            Assert.Equal(1, Count(log, "[host] finishAvatarPage()"));
        }

        [Fact]
        public void PauseClosesTheDatabaseAndResumeReopensItAndAsksForTheUserAgainAlsoOnScreenOffAndOn()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(),
                MainScreen + "pause\nwait 1\nresume\nwait 2\n" +
                "java UnityUtilProxy onScreenStateChanged false\nwait 1\njava UnityUtilProxy onScreenStateChanged true\nwait 2");

            int paused = After(log, "initscene-->pauseStatus---->True", 0);
            int closed = After(log, "close Database---->", paused);
            int resumed = After(log, "initscene-->pauseStatus---->False", closed);
            // Recognition, the host's m4a, the mp3 and TTS are stopped while paused.
            string pausing = log.Substring(paused, resumed - paused);
            foreach (string stop in new[] { "[ASRManager] StopAll", "===PauseM4AAudio===", "stop local mp3 player", "===stop tts==" })
                Assert.Contains(stop, pausing);
            int opened = After(log, "open Database---->", resumed);
            int asked = After(log, "[server] cmd 4008 GetAvataUserInfoRequest uid=10001", opened);

            // The host's screen going off and on takes the same way.
            int off = After(log, "---OnScreenStateChange---->False", asked);
            int offClosed = After(log, "close Database---->", After(log, "initscene-->pauseStatus---->True", off));
            int on = After(log, "---OnScreenStateChange---->True", offClosed);
            After(log, "[server] cmd 4008", After(log, "open Database---->", on));
        }

        [Fact]
        public void LosingTheNetworkToastsOncePerOutage()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(),
                MainScreen + "net off\nwait 1\nnet on\nwait 1\nnet off\nwait 1");

            // One outage, one toast and On_network_error; the network coming back arms it again.
            Assert.Equal(2, Count(log, "m_networkFlag--->True"));
            int first = After(log, "m_networkFlag--->True", 0);
            After(log, "[host] showToastLong(网络异常，请主人稍后再试)", first);
        }

        static (UniSendActionResponse rsp, PlayCommandInfo now) MediaAnswer(string log, int from)
        {
            Match m = new Regex(@"\[host\] handleMediaMsg\((\d+), \[([0-9, ]*)\]\)").Match(log, from);
            Assert.True(m.Success, log.Substring(from));
            // The answer goes back under the id the network layer gave the request.
            Assert.Equal(new Regex(@"UniSendAction (?:succeed|failed)--->seq: (\d+)").Match(log, from).Groups[1].Value, m.Groups[1].Value);
            byte[] bytes = m.Groups[2].Value.Split(", ").Select(byte.Parse).ToArray();
            var rsp = JceUtils.Decode<UniSendActionResponse>(bytes, 0);
            PlayCommandInfo now = rsp.actionTask?.commandInfo == null ? null
                : JceUtils.Decode<PlayCommandInfo>(rsp.actionTask.commandInfo.cmdData.ToArray(), 0);
            return (rsp, now);
        }

        [Fact]
        public void HostMediaControlGoesThroughTheBackendAndBackToTheHost()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(),
                MainScreen + "java UnityUtilProxy controlMedia 1 media:music\nwait 1\n" +
                "java UnityUtilProxy controlMedia 9 media:music\nwait 1\n" +
                "net off\nwait 0.5\njava UnityUtilProxy controlMedia 3 media:music\nwait 1\nnet on\n" +
                "java AvatarInfoChangeInterface onAvatarInfoChange userinfo\njava WallpaperProxy changeRole\n" +
                "java UnityUtilProxy onLogin 10002\npause\nresume\nwait 1");

            // The host's command and its payload go out for the current bot; the whole answer comes back to the host.
            int play = After(log, "[server] cmd 4004 UniSendActionRequest commandInfo{linkageCommandType=1 cmdData[19]", 0);
            Assert.Contains("botId=14004", log.Substring(play, 200));
            var (rsp, now) = MediaAnswer(log, play);
            Assert.Equal((0, "小星星"), (rsp.ret, now.playInfo.audioId));
            // A refusal is handed on as the server gave it.
            var refused = MediaAnswer(log, After(log, "linkageCommandType=9", play)).rsp;
            Assert.Equal((1, Services.Backend.MsgNoSuchControl), (refused.ret, refused.msg));
            // With no connection the host still gets an answer: the error code.
            int offline = After(log, "send request--->botId: 14004, controlType: 3", play);
            Assert.Equal(-2, MediaAnswer(log, offline).rsp.ret);
            Assert.Equal(3, Count(log, "[host] handleMediaMsg("));

            After(log, "UpdateAvataUserInfo---> isUpdate = True", offline);
            After(log, "==change role====>14004", offline);
            // onLogin changes who the app asks for.
            After(log, "[server] cmd 4008 GetAvataUserInfoRequest uid=10002", After(log, "onLogin from android------- uid = 10002", offline));
        }

        [Fact]
        public void TheWallpaperProcessShowsWhatTheAppProcessSavedWithTheUiHidden()
        {
            string data = HostRun.NewDataFolder();
            string app = HostRun.Run(data, MainScreen);
            Assert.Contains("save wallpaperInfo-->botId: 14004, uId: 10001, avcVersion: 1", app);

            File.WriteAllText(Path.Combine(data, "host.settings"), "IsWallPaperProcess=true\n");
            string log = HostRun.Run(data, "wait 5\nscreen\npause\nwait 0.5\nresume\nwait 1");

            After(log, "wallpaperInfo.avcVersion--->1, wallpaperInfo.botId===>14004", 0);
            Assert.Contains("[host] markWallPaperPreviewReady()", log);
            int shown = After(log, "it is in wallpaper process.....", 0);
            int screen = After(log, "\nCanvas/", shown);
            Assert.DoesNotContain("\nUICanvas/", log.Substring(screen));
            // The wallpaper process creates no tables and does not write the wallpaper table.
            Assert.DoesNotContain("save wallpaperInfo", log);
            int resumed = After(log, "initscene-->pauseStatus---->False", screen);
            After(log, "==--------new--botId----====>14004---old--->14004", resumed);
        }
    }
}
