using System.Linq;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The car build (the host's GlobalConstants.isBuildForCar): bot 20004, canvases matched by height,
    /// the start from the configs shipped in StreamingAssets (plan C) offline and online, the car scene with
    /// InitSceneForCar, the host swapping the avatar and back, and the voice cards with their backdrops.</summary>
    public class CarTests
    {
        static int After(string log, string s, int from)
        {
            int i = log.IndexOf(s, from < 0 ? 0 : from, System.StringComparison.Ordinal);
            Assert.True(from >= 0 && i >= 0, "missing after " + from + ": " + s + "\n" + log);
            return i;
        }

        [Fact]
        public void OfflineCarStartsFromTheShippedConfigsInTheCarSceneAndTheHostSwapsTheAvatar()
        {
            string data = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(data, "host.settings"), "IsBuildForCar=true\n");
            string log = HostRun.Run(data,
                "net off\nwait 1\nscreen\nwait 5\nscreen\njava UnityUtilProxy changeRobot 14002\nwait 2\njava UnityUtilProxy changeRobot 20004\nwait 2\n"
                + "net on\njava ASRManagerProxy startRecognize 今天天气怎么样\nwait 2\nscreen\nwait 10\nscreen");

            int car = After(log, "UniConfig.IsCar:True", 0);
            // The loading screen's canvases scale by height.
            int loading = After(log, "\nBgCanvas match=1", car);
            After(log, "\nCanvas match=1", loading);

            // No connection: the car's fallback finds nothing downloaded for bot 20004 and parses the shipped configs.
            int planC = After(log, "---UniConfig.BOTID---->20004", car);
            planC = After(log, "exec PlanC()", planC);
            int bot = After(log, "streaming/bin/20004/bot.cfg", planC);
            After(log, "suitName: daji_car, suitNameFile: daji_car, isDefault: 1", bot);
            int scene = After(log, "default scene name:scene_car", bot);
            After(log, "speechActionDatas.Count-->15", scene);

            // The car scene comes from the shipped bundle, with InitSceneForCar, and the whole-prefab avatar under the stub.
            int init = After(log, "start to load scene-->scene_car", scene);
            init = After(log, "====InitSceneForCar===Awake========", init);
            int avatar = After(log, "newStubChild.name-->daji_car(Clone)", init);
            avatar = After(log, "=====OnAvatarLoadFinish=======", avatar);
            avatar = After(log, "[host] loadAvatarFinish()", avatar);
            // The first activation's words and clip come from the shipped speech-action data.
            int said = After(log, "GetSAMsg sAMsg.actionName = scene_welcome", avatar);
            // One of the activation line's words, which the rules pick at random.
            Assert.Contains(log.Substring(said).Split('\n').First(l => l.Contains("GetSAMsg sAMsg.speechText = ")).Split(" = ")[1].Trim(),
                new[] { "你好呀，很高兴认识你", "终于见面啦" });
            int carScreen = After(log, "\nBgCanvas match=1", avatar);
            After(log, "\nUICanvas match=1", carScreen);
            Assert.DoesNotContain("找不到该场景配置", log);

            // The host swaps the avatar: the old one goes, bot 14002's config and suit are loaded in its place.
            int swap = After(log, "OnRecevieAvatarOutSide botId = 14002", carScreen);
            int cfg = After(log, "suitName: lvbu_car, suitNameFile: lvbu_car, isDefault: 1", swap);
            int swapped = After(log, "newStubChild.name-->lvbu_car(Clone)", cfg);
            swapped = After(log, "[host] loadAvatarFinish()", swapped);
            int back = After(log, "OnRecevieAvatarOutSide botId = 20004", swapped);
            Assert.True(log.IndexOf("daji_car(Clone)", swap, back - swap, System.StringComparison.Ordinal) < 0, log.Substring(swap));

            // Back to 20004: its content at the path the swap builds (bin/20004_1).
            back = After(log, "load path-->", back);
            Assert.Contains("streaming/bin/20004_1/daji_car", log.Substring(back, 200));
            back = After(log, "newStubChild.name-->daji_car(Clone)", back);
            back = After(log, "[host] loadAvatarFinish()", back);

            // A weather card plays on the car's voice-card panel, its backdrop shows behind it and goes 3 s after.
            int card = After(log, "SpeechActionTask Start task--->WEATHER", back);
            After(log, "[PlayPannel] ---play---", card);
            int shown = After(log, "\nMainCamera/BgEffect spine=", After(log, "\nUICanvas/MusicPannel", card));
            int gone = After(log, "\nUICanvas match=1", After(log, "SpeechActionTask Stop task--->WEATHER", shown));
            Assert.DoesNotContain("MainCamera/BgEffect", log.Substring(gone));
            Assert.DoesNotContain("Start e:", log);
            Assert.DoesNotContain("is not exist......", log);
            Assert.DoesNotContain("is not exist ~", log);
        }

        [Fact]
        public void OnlineCarStartFallsBackToTheShippedContentAndANewsCardShowsItsBackdrop()
        {
            string data = HostRun.NewDataFolder();
            File.WriteAllText(Path.Combine(data, "host.settings"), "IsBuildForCar=true\n");
            string log = HostRun.Run(data, "wait 8\njava ASRManagerProxy startRecognize 播放新闻\nwait 2\nscreen\n"
                + "java ASRManagerProxy startRecognize 暂停\nwait 1\nscreen\npause\nwait 0.5\nresume\nwait 1");

            // The backend has no resources for the car bot: plan B, then plan C from StreamingAssets, and the avatar shows.
            int planC = After(log, "UniAvataResourceResponse返回不成功！！！1", 0);
            planC = After(log, "exec PlanC()", After(log, "exec PlanB()", planC));
            int avatar = After(log, "[host] loadAvatarFinish()", After(log, "newStubChild.name-->daji_car(Clone)", planC));

            // News plays on and on with its backdrop; a pause hides it.
            int shown = After(log, "\nMainCamera/ActionEffect spine=xinwenlianbo", After(log, "Start task--->PLAY_CONTENT", avatar));
            int paused = After(log, "\nUICanvas match=1", After(log, "Pause task--->PLAY_CONTENT", shown));
            Assert.DoesNotContain("MainCamera/ActionEffect", log.Substring(paused));
            // Back from the background, the host's frame around the avatar shows again.
            After(log, "SetOutterMainfFrameVisble = True", After(log, "InitSceneForCar ] Application is on focus", paused));
            Assert.DoesNotContain("is not exist......", log);
            Assert.DoesNotContain("is not exist ~", log);
        }
    }
}
