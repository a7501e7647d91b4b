using System.Linq;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The car build (the host's GlobalConstants.isBuildForCar): bot 20004, canvases matched by height,
    /// the offline start from the configs shipped in StreamingAssets (plan C), the car scene with
    /// InitSceneForCar, and the host swapping the avatar.</summary>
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
                "net off\nwait 1\nscreen\nwait 5\nscreen\njava UnityUtilProxy changeRobot 14002\nwait 2");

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
            After(log, "[host] loadAvatarFinish()", swapped);
            Assert.True(log.IndexOf("daji_car(Clone)", swap, System.StringComparison.Ordinal) < 0, log.Substring(swap));
        }
    }
}
