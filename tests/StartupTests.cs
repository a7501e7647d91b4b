/*
 * Drives the whole program through HostRun with one script of commands per test (waits, screen
 * dumps, drags, taps, network switches) and checks the log it returns, plus files in the data
 * folder. Every test starts from its own new data folder. Most checks compare positions of log
 * lines, so they prove the order of events and not just that the events happened.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests
{
    /// <summary>The program from its start: boot, the startup screen's requests and cards, a failing transport.</summary>
    public class StartupTests
    {
        [Fact]
        public void BootCreatesTheDatabaseRegistersTheProxiesAndShowsTheFirstScreen()
        {
            string data = HostRun.NewDataFolder();

            string log = HostRun.Run(data, "wait 0.3\nscreen");

            // The database sits in the data folder's internal folder; if boot did not create it,
            // the failure message is the whole log.
            string db = Path.Combine(data, "internal", "uniavatar.db");
            Assert.True(File.Exists(db), log);
            var tables = new List<string>();
            // With pooling off, disposing the connection closes the file instead of keeping it
            // open in a pool.
            using (var c = new SqliteConnection("Data Source=" + db + ";Pooling=False"))
            {
                c.Open();
                using var cmd = c.CreateCommand();
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                using var r = cmd.ExecuteReader();
                while (r.Read()) tables.Add(r.GetString(0));
            }
            // Only presence is checked, so extra tables do not fail the test.
            foreach (string t in new[] { "avcfginfo", "resinfos", "sceneinfo", "item", "itemredpoint", "config", "wallpaper", "abilityredpoint" })
                Assert.Contains(t, tables);
            // Init.Awake logs this only once UASceneManager.init, LuaProcessor.Init included, has run through.
            Assert.Contains("init UASceneManager in Init.cs", log);
            // Each proxy's registration appears in the log as its name in parentheses.
            foreach (string proxy in new[] { "TaskMangerUnityInterface", "AvatarInfoChangeInterface", "AndroidMediaPlayerInterface", "UnityUtilProxy", "WallpaperProxy", "NetWorkUnityBridge" })
                Assert.Contains("(" + proxy + ")", log);
            // The leading newline matches a screen-dump line that starts with the panel's path,
            // not some other mention of it.
            Assert.Contains("\nCanvas/LoadingPanel", log);
        }

        [Fact]
        public void StartupLogsInAndGetsThePackagesTheServerComputed()
        {
            string data = HostRun.NewDataFolder();

            string log = HostRun.Run(data, "wait 6\nscreen");

            // A missing command gives -1, which the chained comparison rejects; the order required
            // is 4008, then 4005, then the resource request.
            int info = log.IndexOf("[server] cmd 4008"), login = log.IndexOf("[server] cmd 4005"), res = log.IndexOf("[server] cmd 4002 UniAvataResourceRequest items[1]");
            Assert.True(info >= 0 && info < login && login < res, log);
            // Login adds the day's points to the 500 the user had: UInfo holds what the server said.
            Assert.Contains("ScoreText text=\"600\"", log);
            var digests = new Dictionary<string, string>();
            // The lazy groups take each zip name after the resource path and the first 32-hex
            // digest after it; a repeated name overwrites its entry, so four distinct packages are
            // expected.
            foreach (Match m in Regex.Matches(log, @"resUrl:http://127\.0\.0\.1:\d+/res/14004/(\S+?\.zip),.*?zipFileMD5:([0-9a-f]{32})"))
                digests[m.Groups[1].Value] = m.Groups[2].Value;
            Assert.Equal(4, digests.Count);
            foreach (var d in digests)
            {
                byte[] zip = File.ReadAllBytes(Path.Combine(data, "internal", "zip", d.Key));
                // The digest in the log must match the MD5 of the zip actually stored, written in
                // lowercase hex as in the log.
                Assert.Equal(d.Value, System.Convert.ToHexStringLower(MD5.HashData(zip)));
            }
        }

        [Fact]
        public void ASwipeOnACardGivesTheCardListItsDragEvents()
        {
            // The download server refuses, so the first screen stays with its cards; the finger goes left.
            string log = HostRun.Run(HostRun.NewDataFolder(), "server files off\nwait 2.5\ndrag 350 960 50 960\nwait 1");

            // The drag goes from x 350 to x 50 at the same height, so the end-drag delta is 50 −
            // 350 = -300 and 0.
            Assert.Contains("CenterOnChild ] OnEndDrag--->(-300.0, 0.0)", log);
        }

        [Fact]
        public void AFailingTransportReachesOnFailedAndTheRetryButtonSendsAgain()
        {
            string data = HostRun.NewDataFolder();

            // The transport is off through startup and is turned back on before the retry tap.
            string log = HostRun.Run(data, "net off\nwait 2\nscreen\nnet on\ntap Canvas/LoadingPanel/TryAgainBtn\nwait 3");

            int failed = log.IndexOf("LoadingUIManager服务器返回错误！errorCode = -2");
            int retryShown = log.IndexOf("Canvas/LoadingPanel/TryAgainBtn");
            int retried = log.IndexOf("----OnClickTryAgain----");
            Assert.True(failed >= 0 && failed < retryShown && retryShown < retried, log);
            // Only the log after the click is searched, so the login command must have been sent
            // again by the retry.
            Assert.Contains("[server] cmd 4005", log.Substring(retried));
        }
    }
}
