/*
 * Runs the program through HostRun on a fresh data folder with a script of commands, then checks
 * the returned log by the order of its lines, and checks the files and SQLite rows left under the
 * folder's "internal" directory. Several tests run twice on one data folder, so the second run
 * starts from the cache, database and any host.settings the first run or the test left there.
 * Internal builds paths under that folder, Count reads one number from the app's database, and
 * ContentEntries counts entries in the bot's sample configs so row counts can be compared with the
 * shipped content. AssertInTheAvatarScene is the shared check that a run reached the avatar scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests
{
    /// <summary>The bot's packages from the program's start: the first download into the avatar scene, the
    /// second start from the cache, the second bot's card, the mobile-data alert, a failing server with the
    /// retry button, and the resume of a part-downloaded zip.</summary>
    public class DownloadTests
    {
        /// <summary>
        /// The file server's log prefix for package requests of bot 14004; its absence from a run's
        /// log means nothing was downloaded for that bot.
        /// </summary>
        const string PackageGet = "[http] GET /res/14004/";

        /// <summary>One `screen` a frame for about four seconds, while the startup requests and the
        /// downloads run, then time for the scene to load.</summary>
        static readonly string FirstStartFrames = string.Concat(Enumerable.Repeat("wait 0.01\nscreen\n", 120)) + "wait 6\n";

        /// <summary>
        /// For example Internal(data, "zip", "14004_bot_1.zip") gives
        /// &lt;data&gt;/internal/zip/14004_bot_1.zip.
        /// </summary>
        static string Internal(string data, params string[] parts) => Path.Combine(new[] { data, "internal" }.Concat(parts).ToArray());

        static long Count(string data, string sql)
        {
            // Pooling=False makes disposing the connection close the database file instead of
            // keeping it in a pool, so a later run of the program on the same folder opens it
            // afresh.
            using var c = new SqliteConnection("Data Source=" + Internal(data, "uniavatar.db") + ";Pooling=False");
            c.Open();
            using SqliteCommand cmd = c.CreateCommand();
            cmd.CommandText = sql;
            // Only for queries that return one integer, such as COUNT(*), which SQLite hands back
            // as a 64-bit integer; any other result type fails the cast.
            return (long)cmd.ExecuteScalar();
        }

        /// <summary>Entries of the bot's sample config file, e.g. the props of prop.cfg.</summary>
        static int ContentEntries(string file, params string[] path)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "14004", file)));
            JsonElement e = doc.RootElement;
            // Each name steps one level down; for ("bot/bot.cfg", "14004", "action") this reads
            // root["14004"]["action"]. A missing name throws, and the final element must be a JSON
            // object for EnumerateObject to work.
            foreach (string p in path) e = e.GetProperty(p);
            return e.EnumerateObject().Count();
        }

        static void AssertInTheAvatarScene(string log)
        {
            Assert.Contains("InitScene ] current scene name = UAAvatar", log);
            Assert.Contains("initScene start......", log);
            // ShowAvatar hands the avatar info to the model stub; the animator finds the model by its tag.
            Assert.Contains("AvatarSkinComponentModel OnAvatarInfoChanged", log);
            Assert.Contains("ModelTag Robot is ready", log);
        }

        [Fact]
        public void FirstStartDownloadsWithProgressUnzipsStoresTheRowsAndEntersTheAvatarScene()
        {
            string data = HostRun.NewDataFolder();

            string log = HostRun.Run(data, FirstStartFrames + "screen");

            // Progress of the download on the loading screen, before the scene's own loading progress.
            int progress = log.IndexOf("Canvas/LoadingPanel/ProgressBarTxt text=\"更新中...\"");
            int sceneLoading = log.IndexOf("Canvas/LoadingPanel/ProgressBarTxt text=\"正在加载资源，此过程不耗费流量\"");
            // The progress text must follow the first package request; the first check rules out
            // both being -1.
            Assert.True(log.IndexOf(PackageGet) >= 0 && progress > log.IndexOf(PackageGet), log);
            // The scene's own loading text may never be captured (-1), which is accepted; only if
            // it appears must it come after the download progress.
            Assert.True(sceneLoading < 0 || progress < sceneLoading, log);
            // One download loop: the next package is asked for only once the one before it is done.
            int wifi = log.IndexOf("BotResDownloadManager ] wifi---");
            int firstDone = log.IndexOf("BotResDownloadManager ] finish one:", wifi);
            Assert.True(wifi >= 0 && firstDone > wifi, log);
            // Between the wifi check and the first finished package exactly one download is
            // started, which is what makes the loop sequential.
            Assert.Single(Regex.Matches(log.Substring(wifi, firstDone - wifi), "StartDownload url ="));
            foreach (string kind in new[] { "bot", "scene", "ui", "props" })
                Assert.True(File.Exists(Internal(data, "zip", "14004_" + kind + "_1.zip")), kind);
            string unzipped = Internal(data, "prefab", "14004_1");
            foreach (string f in new[] { "bot.cfg", "scene.cfg", "ui.cfg", "prop.cfg", "UAAvatar", "daji_taikong" })
                Assert.True(File.Exists(Path.Combine(unzipped, f)), f);

            // One row per package kind: bot, scene, ui and props.
            Assert.Equal(4, Count(data, "SELECT COUNT(*) FROM resinfos WHERE botId=14004 AND zipFileLocate LIKE '%.zip'"));
            Assert.Equal(1, Count(data, "SELECT COUNT(*) FROM suits WHERE botId=14004 AND suitName='daji_taikong' AND isDefault=1"));
            Assert.Equal(ContentEntries("bot/bot.cfg", "14004", "action"), Count(data, "SELECT COUNT(*) FROM actions WHERE botId=14004"));
            Assert.Equal(1, Count(data, "SELECT COUNT(*) FROM sceneinfo WHERE sceneName='UAAvatar'"));
            Assert.Equal(ContentEntries("props/prop.cfg"), Count(data, "SELECT COUNT(*) FROM item WHERE belongToBotId=14004"));

            AssertInTheAvatarScene(log);
            // 600 matches the default Settings: NewUserScore 500 plus FirstLoginIncome 100.
            Assert.Contains("\nUICanvas/ScoreArea/ScoreText text=\"600\"", log);
        }

        [Fact]
        public void SecondStartTakesTheCachedPackagesWithoutDownloading()
        {
            string data = HostRun.NewDataFolder();
            string first = HostRun.Run(data, "wait 8");
            AssertInTheAvatarScene(first);
            string zip = Internal(data, "zip", "14004_bot_1.zip");
            // The write time is kept so the second run can be shown not to rewrite the cached zip.
            DateTime written = File.GetLastWriteTimeUtc(zip);

            string log = HostRun.Run(data, "wait 7\nscreen");

            Assert.Contains("[server] cmd 4002", log);
            Assert.DoesNotContain(PackageGet, log);
            Assert.Equal(written, File.GetLastWriteTimeUtc(zip));
            AssertInTheAvatarScene(log);
            Assert.Contains("\nUICanvas/ScoreArea/ScoreText", log);
        }

        [Fact]
        public void TheSecondBotsCardDownloadsActivatesIntoItsSceneAndTheNextStartTakesItFromTheCache()
        {
            const string card = "Canvas/Scroll View/Viewport/CharacterPanel/Character_14005/";
            string data = HostRun.NewDataFolder();

            // The file server is off for the first 2.5 s; the first tap downloads the card's
            // packages, and the second tap, once the button reads 激活, activates the bot.
            string log = HostRun.Run(data, "server files off\nwait 2.5\nserver files on\ntap " + card + "DownloadBtn\nwait 5\nscreen\n"
                + "tap " + card + "DownloadBtn\nwait 8");

            Assert.DoesNotContain("tap: nothing to press", log);
            // Counts distinct zip names answered with 206, so repeated requests for one zip still
            // count once; all four packages must appear.
            Assert.Equal(4, Regex.Matches(log, @"GET /res/14005/(14005_\w+_1\.zip) bytes \S+ -> 206").Select(m => m.Groups[1].Value).Distinct().Count());
            int activate = log.IndexOf(card + "DownloadBtn/Text text=\"激活\"");
            Assert.True(activate > 0, log);
            Assert.Contains("set avatar info-->14005", log.Substring(activate));
            AssertInTheAvatarScene(log.Substring(activate));
            // Each unzipped package is recorded as finished.
            Assert.Equal(4, Count(data, "SELECT COUNT(*) FROM resinfos WHERE botId=14005 AND resLocalState=1"));

            // The settings file makes 14005 the new user's default bot on the next start, which
            // must then load it from the cache.
            File.WriteAllText(Path.Combine(data, "host.settings"), "DefaultBotId=14005\n");
            string next = HostRun.Run(data, "wait 7");

            Assert.Contains("beaconReport(Avatar_loading, homepage, , resource_load,", next);
            Assert.DoesNotContain("GET /res/", next);
            Assert.DoesNotContain("LoadingTask resInfo.zipFilePath2", next);
            Assert.Contains("set avatar info-->14005", next);
            AssertInTheAvatarScene(next);
        }

        [Fact]
        public void OnMobileDataTheAlertComesFirstOkDownloadsCancelDoesNot()
        {
            const string alert = "Canvas/TitleAlertPanel(Clone)";
            // "net mobile" makes the host report a mobile-data connection, which raises the alert
            // before any download.
            string cancelled = HostRun.Run(HostRun.NewDataFolder(), "net mobile\nwait 4\nscreen\ntap " + alert + "/CancelBtn\nwait 2\nscreen");

            Assert.Contains(alert + "/Title text=\"资源更新\"", cancelled);
            Assert.Contains(alert + "/OkBtn/Text text=\"立即更新\"", cancelled);
            Assert.DoesNotContain(PackageGet, cancelled);
            // Cancel leaves the page: the host closes it, the alert is gone, nothing was fetched.
            Assert.Contains("[host] finishAvatarPage()", cancelled);
            // After the host closes the page no later screen dump may still show the alert.
            Assert.DoesNotContain(alert, cancelled.Substring(cancelled.IndexOf("[host] finishAvatarPage()")));
            Assert.DoesNotContain("initScene start", cancelled);

            string ok = HostRun.Run(HostRun.NewDataFolder(), "net mobile\nwait 4\nscreen\ntap " + alert + "/OkBtn\nwait 7");

            int shown = ok.IndexOf(alert + "/OkBtn");
            Assert.True(shown >= 0 && shown < ok.IndexOf(PackageGet), ok);
            AssertInTheAvatarScene(ok);
        }

        [Fact]
        public void AFailingServerRaisesTheDownloadErrorAndTheRetryButtonFinishesTheDownload()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(), "server files off\nwait 4\nscreen\nserver files on\ntap Canvas/LoadingPanel/TryAgainBtn\nwait 7");

            int refused = log.IndexOf(" -> 503");
            int error = log.IndexOf("====OnDownloadError====503");
            int retryShown = log.IndexOf("\nCanvas/LoadingPanel/TryAgainBtn");
            int retried = log.IndexOf("----OnClickTryAgain----");
            // Each IndexOf is -1 when missing, so the strict chain fails unless all four lines
            // exist in this order: refused request, error, retry button shown, retry pressed.
            Assert.True(refused >= 0 && refused < error && error < retryShown && retryShown < retried, log);
            Assert.DoesNotContain("initScene start", log.Substring(0, retried));
            // After the retry the bot zip is fetched from byte 0, as no part of it is on disk.
            Assert.Matches(@"GET /res/14004/14004_bot_1\.zip bytes 0-\d+/\d+ -> 206", log.Substring(retried));
            AssertInTheAvatarScene(log.Substring(retried));
        }

        [Fact]
        public void AResumedDownloadAsksForTheRestAndRefusesAnAnswerOfTheWrongLength()
        {
            string data = HostRun.NewDataFolder();
            HostRun.Run(data, "wait 8");
            // The bot's zip is only half on disk and nothing is unzipped, as after an interrupted download.
            Directory.Delete(Internal(data, "prefab", "14004_1"), true);
            string zip = Internal(data, "zip", "14004_bot_1.zip");
            byte[] whole = File.ReadAllBytes(Path.Combine(data, "server", "14004", "14004_bot_1.zip"));
            // For a zip of 1001 bytes, half is 500: bytes 0 to 499 stay in the .temp file and the
            // resume must ask for 500-1000/1001.
            int half = whole.Length / 2;
            // The .temp file stands for the part-downloaded zip; the finished zip is deleted so
            // only the part is left.
            File.WriteAllBytes(zip + ".temp", whole.Take(half).ToArray());
            File.Delete(zip);

            string log = HostRun.Run(data, "server files off\nwait 4\nserver files on\ntap Canvas/LoadingPanel/TryAgainBtn\nwait 7");

            // The 503 page is not the rest of the zip: refused, the part on disk kept as it was.
            Assert.Contains("answer of 11 bytes is not the rest of 14004_bot_1.zip (" + half + "/" + whole.Length + ")", log);
            Assert.Contains("GET /res/14004/14004_bot_1.zip bytes " + half + "-" + (whole.Length - 1) + "/" + whole.Length + " -> 206", log);
            // The resumed download must produce the server's zip byte for byte and leave no .temp
            // file behind.
            Assert.Equal(whole, File.ReadAllBytes(zip));
            Assert.False(File.Exists(zip + ".temp"));
            AssertInTheAvatarScene(log.Substring(log.IndexOf("----OnClickTryAgain----")));
        }
    }
}
