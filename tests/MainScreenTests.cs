using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The avatar scene's main screen from the program's start: score and red points, the shop, the
    /// backpack, scenes and effects, roles and skills, the guide and the popups with the back key.</summary>
    public class MainScreenTests
    {
        // The first start downloads the bot and enters the avatar scene; the main screen shows after that.
        const string Enter = "wait 9\n";
        const string Gift = "UICanvas/StorePanel/GiftPage/Scroll View/Content/";
        const string Buy = "wait 0.6\ntap UICanvas/BuyPanel(Clone)/OkBtn\nwait 1.2\n";

        static string[] Screens(string log) => Regex.Split(log, "\nCanvas(?: match=\\S+)?\n").Skip(1).ToArray();

        /// <summary>The value a `screen` line shows for a path, e.g. text="600".</summary>
        static string Shown(string screen, string path)
        {
            Match m = Regex.Match(screen, "(?m)^" + Regex.Escape(path) + "(?: (.*))?$");
            return m.Success ? m.Groups[1].Value : null;
        }

        static string LastLeftScore(string log) => Regex.Matches(log, @"leftScore=(\d+)").Last().Groups[1].Value;

        [Fact]
        public void MainScreenShowsTheServersScoreAndTheRedPointsOfNewBackpackThings()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(), Enter + "screen\ntap UICanvas/ShopBtn\nwait 0.8\n"
                + "tap " + Gift + "40102\n" + Buy
                + "tap UICanvas/StorePanel/TabLayout/effectToggle\nwait 0.4\ntap UICanvas/StorePanel/EffectPage/Scroll View/Content/70001\n" + Buy
                + "tap UICanvas/StorePanel/CloseBtn\nwait 0.5\nscreen");

            string[] s = Screens(log);
            Assert.True(s.Length == 2, log);
            // First start: 500 points and the 100 of the first login, as the server answered.
            Assert.Equal("text=\"600\"", Shown(s[0], "UICanvas/ScoreArea/ScoreText"));
            Assert.Equal("text=\"0\"", Shown(s[0], "UICanvas/IntimacyArea/IntimacyText"));
            Assert.DoesNotContain("/RedPoint", s[0]);
            // A gift and an effect bought: the backpack buttons get red points, the shop's stays off
            // (no item is unlocked by intimacy yet).
            Assert.Equal("text=\"" + LastLeftScore(log) + "\"", Shown(s[1], "UICanvas/ScoreArea/ScoreText"));
            Assert.Equal("text=\"460\"", Shown(s[1], "UICanvas/ScoreArea/ScoreText"));
            Assert.NotNull(Shown(s[1], "UICanvas/WuPinBtn/RedPoint"));
            Assert.NotNull(Shown(s[1], "UICanvas/TeXiaoBtn/RedPoint"));
            Assert.Null(Shown(s[1], "UICanvas/ShopBtn/RedPoint"));
        }

        [Fact]
        public void ShopTabsBuyPreviewLockAndTooFewPoints()
        {
            const string items = "UICanvas/StorePanel/ItemPage/Scroll View/Content/";
            string log = HostRun.Run(HostRun.NewDataFolder(), Enter + "tap UICanvas/ShopBtn\nwait 0.8\nscreen\n"
                + "tap UICanvas/StorePanel/TabLayout/itemToggle\nwait 0.4\ntap " + items + "30103\n" + Buy
                + "tap " + items + "30103\nwait 0.4\nscreen\ntap UICanvas/ItemPreviewPanel(Clone)/CloseBtn\n"
                + "tap " + items + "30107\nwait 0.4\nscreen\nkey back\nwait 0.3\n"
                + "tap UICanvas/StorePanel/TabLayout/danceToggle\nwait 0.4\ntap UICanvas/StorePanel/DancePage/Scroll View/Content/20103\n" + Buy
                + "tap UICanvas/StorePanel/TabLayout/functionToggle\nwait 0.4\nscreen\nkey back\nwait 0.3\nscreen\n"
                + "tap UICanvas/ShopBtn\nwait 0.8\ntap UICanvas/StorePanel/TabLayout/danceToggle\nwait 0.4\n"
                + "tap UICanvas/StorePanel/DancePage/Scroll View/Content/20103\nwait 0.6\ntap UICanvas/BuyPanel(Clone)/OkBtn\nnet off\nwait 1.2\nscreen");

            string[] s = Screens(log);
            Assert.True(s.Length == 6, log);
            Assert.Equal("toggle=on", Shown(s[0], "UICanvas/StorePanel/TabLayout/giftToggle"));
            Assert.NotNull(Shown(s[0], Gift + "40102/Name"));
            // Each item's art comes from its bundle in the bot's package: the cell's icon, the preview's detail.
            Assert.Equal("image=40102_icon", Shown(s[0], Gift + "40102/Icon"));
            // Bought: the server took the price, the cell shows "had", and a tap previews it.
            Assert.Contains("[server] cmd 4006", log);
            Assert.Contains("[host] showToastLong(购买成功)", log);
            Assert.Contains("leftScore=500", log);
            Assert.NotNull(Shown(s[1], items + "30103/HadGo"));
            Assert.Null(Shown(s[1], items + "30103/ScoreGo"));
            Assert.Equal("text=\"沙发\"", Shown(s[1], "UICanvas/ItemPreviewPanel(Clone)/NameText"));
            Assert.Equal("image=30103_detail", Shown(s[1], "UICanvas/ItemPreviewPanel(Clone)/IconBg"));
            // Locked by intimacy: the need-intimacy panel with the intimacy needed.
            Assert.NotNull(Shown(s[1], items + "30107/Lock"));
            Assert.Equal("text=\"100\"", Shown(s[2], "UICanvas/NeedIntimacyPanel(Clone)/NumberTxt"));
            // 1000 points with 500 left: the server refuses with its message, the score stays.
            Assert.Contains("[host] showToastLong(积分不足，无法购买)", log);
            Assert.Equal("500", LastLeftScore(log));
            Assert.Equal("toggle=on", Shown(s[3], "UICanvas/StorePanel/TabLayout/functionToggle"));
            Assert.NotNull(Shown(s[3], "UICanvas/StorePanel/FunctionPage/Scroll View/Content/50102/Name"));
            // After four tabs only the last one's page and "On" image are shown.
            Assert.Single(Regex.Matches(s[3], "(?m)^UICanvas/StorePanel/\\w+Page$"));
            Assert.Single(Regex.Matches(s[3], "(?m)^UICanvas/StorePanel/TabLayout/\\w+/On "));
            // The first back after the purchases closes the shop (the destroyed buy popups are passed over).
            Assert.Null(Shown(s[4], "UICanvas/StorePanel"));
            // A purchase the network loses takes the loading effect away again.
            Assert.Contains("StoreUIManager ] 错误！OnFailed", log);
            Assert.Null(Shown(s[5], "UICanvas/LoadingEffect(Clone)"));
        }

        [Fact]
        public void BackpackGiftIsUsedAndPlaysItsActionAndADanceStartsTheDanceTask()
        {
            const string bagGift = "UICanvas/BagItemPanel(Clone)/GiftPage/Scroll View/Content/40102";
            string log = HostRun.Run(HostRun.NewDataFolder(), Enter + "tap UICanvas/ShopBtn\nwait 0.8\n"
                + "tap " + Gift + "40102\n" + Buy + "tap " + Gift + "40102\n" + Buy
                + "tap UICanvas/StorePanel/TabLayout/danceToggle\nwait 0.4\ntap UICanvas/StorePanel/DancePage/Scroll View/Content/20102\n" + Buy
                + "tap UICanvas/StorePanel/CloseBtn\nwait 0.4\ntap UICanvas/WuPinBtn\nwait 0.5\nscreen\n"
                + "tap " + bagGift + "\nwait 1.5\ntap UICanvas/WuPinBtn\nwait 0.5\nscreen\n"
                + "tap UICanvas/BagItemPanel(Clone)/TabLayout/danceItemToggle\nwait 0.4\n"
                + "tap UICanvas/BagItemPanel(Clone)/DancePage/Scroll View/Content/20102\nwait 1\nscreen\nwait 3.5");

            string[] s = Screens(log);
            Assert.True(s.Length == 3, log);
            Assert.Equal("text=\"玫瑰<color=#FED836>(2)</color>\"", Shown(s[0], bagGift + "/Name"));
            Assert.Contains("[server] cmd 4007 AvataUsePropRequest uid=10001 item{propId=40102", log);
            Assert.Contains("SubmitTask = ItemActionTask", log);
            // The gift plays its action and line and ends with the action; the dance ends with its clip.
            Assert.Contains("ItemActionTask ]  play tts, speechText = 谢谢你的玫瑰", log);
            Assert.Contains("Stop task--->ITEM_ACTION---res-->on_anim_end", log);
            Assert.Contains("DanceActionTask ] -------Stop Dance------scene_dance01", log);
            // One used: one left, and the rose's intimacy added by the server.
            Assert.Equal("text=\"玫瑰<color=#FED836>(1)</color>\"", Shown(s[1], bagGift + "/Name"));
            Assert.Contains("SubmitTask = DanceActionTask", log);
            // The dance closes the backpack.
            Assert.Null(Shown(s[2], "UICanvas/BagItemPanel(Clone)"));
            Assert.Equal("text=\"50\"", Shown(s[2], "UICanvas/IntimacyArea/IntimacyText"));
        }

        [Fact]
        public void ChoosingASceneOrAnEffectAsksTheServerAndReloadsIt()
        {
            const string panel = "UICanvas/BagSceneEffectPanel(Clone)/";
            string log = HostRun.Run(HostRun.NewDataFolder(), Enter + "tap UICanvas/TeXiaoBtn\nwait 0.5\n"
                + "tap " + panel + "ScenePage/Scroll View/Content/61001\nwait 1.5\n"
                + "tap " + panel + "TabLayout/effectToggle\nwait 0.4\ntap " + panel + "EffectPage/Scroll View/Content/more\nwait 0.5\n"
                + "tap UICanvas/StorePanel/EffectPage/Scroll View/Content/70001\n" + Buy + "tap UICanvas/StorePanel/CloseBtn\nwait 0.3\n"
                + "tap UICanvas/TeXiaoBtn\nwait 0.5\ntap " + panel + "TabLayout/effectToggle\nwait 0.4\n"
                + "tap " + panel + "EffectPage/Scroll View/Content/70001\nwait 1.5\nscreen\n"
                + "tap " + panel + "EffectPage/Scroll View/Content/70000\nwait 2.5");

            Assert.Contains("[server] cmd 5110 SetAvataUserInfoRequest updateValue{lastUsedBotId=14004 lastUsedSceneId=scene_dajitaikong lastUsedEffectId=}", log);
            Assert.Contains("scene--> scene_dajitaikong res load finish", log);
            Assert.Contains("lastUsedSceneId=scene_dajitaikong lastUsedEffectId=effect_stars} -> ret=0", log);
            Assert.Contains("effect--> effect_stars res load finish", log);
            string s = Screens(log).Last();
            Assert.NotNull(Shown(s, panel + "EffectPage/Scroll View/Content/70001/Using"));
            // "No effect" clears the effect on the server and in the scene.
            Assert.Contains("clear effect....", log.Substring(log.LastIndexOf("[server] cmd 5110")));
        }

        [Fact]
        public void RolesListDetailsSkillBoughtThenPreviewedAndSwitchReloadsForTheNewBot()
        {
            const string details = "UICanvas/roleDetailPannel(Clone)/Scroll View/Viewport/Content/";
            string log = HostRun.Run(HostRun.NewDataFolder(), Enter + "tap UICanvas/SwitchBtn\nwait 0.5\n"
                + "tap UICanvas/roleSwitchPannel(Clone)/Scroll View/Content/0\nwait 0.5\nscreen\n"
                + "tap " + details + "0/Abilities/Content/1\nwait 0.4\nscreen\ntap UICanvas/buyAbilitysPanel(Clone)/Bg/OkBtn\nwait 1\n"
                + "tap " + details + "0/Abilities/Content/1\nwait 0.4\nkey back\nwait 0.3\n"
                + "tap " + details + "1/UseSwitchBtn\nwait 12\ntouch 540 1154\nwait 4\ntap UICanvas/TeXiaoBtn\nwait 0.5\n"
                + "tap UICanvas/BagSceneEffectPanel(Clone)/ScenePage/Scroll View/Content/61002\nwait 2");

            string[] s = Screens(log);
            Assert.True(s.Length == 2, log);
            Assert.Equal("text=\"使用中\"", Shown(s[0], details + "0/UseSwitchBtn/Text"));
            Assert.Equal("text=\"使用\"", Shown(s[0], details + "1/UseSwitchBtn/Text"));
            Assert.Equal("text=\"讲故事\"", Shown(s[0], details + "1/Abilities/Content/0/AbilityName"));
            Assert.Equal("image=skill_10501", Shown(s[0], details + "1/Abilities/Content/0/AbilityIcon"));
            // Not owned: its price; bought with points; owned: the skill's preview.
            Assert.Equal("text=\"100\"", Shown(s[1], "UICanvas/buyAbilitysPanel(Clone)/Bg/OkBtn/Cost"));
            Assert.Contains("cmd 4006 AvataBuyPropRequest uid=10001 item{propId=50103", log);
            Assert.Contains("leftScore=500", log);
            Assert.Contains("buyAbilitysPanel ShowAbilityPreviewPanel", log);
            // The switch: the server keeps the new bot, the app goes back to the start and enters its scene.
            Assert.Contains("[server] cmd 5110 SetAvataUserInfoRequest updateValue{lastUsedBotId=14005", log);
            string after = log.Substring(log.IndexOf("switch success"));
            Assert.Contains("lastUsedBotId=14005", after.Substring(after.IndexOf("cmd 4005")));
            Assert.Contains("set avatar info-->14005", after);
            // The new bot's avatar info, from its own packages: its touch actions, its scene from its folder.
            Assert.Matches(@"BotId = 14005, avatarActionInfos\.size = [1-9]", after);
            Assert.Contains("onTaskStop TouchActionTask", after);
            Assert.Contains("scene--> scene_dajinvpu res load finish", after);
        }

        [Fact]
        public void NewAccountGuideItsScorePopupsAndTheBackKeyClosesTheTopPanelFirst()
        {
            string log = HostRun.Run(HostRun.NewDataFolder(), Enter
                + "java UnityUtilProxy onLogin 20001\npause\nwait 0.3\nresume\nwait 2\nscreen\n"
                + "tap UICanvas/GuidePanel/PanelFirst\ntap UICanvas/GuidePanel/PanelSecond\ntap UICanvas/GuidePanel/PanelThird\n"
                + "tap UICanvas/GuidePanel/PanelFour\nwait 0.4\nscreen\ntap UICanvas/HistoryFirstTimeScorePanel(Clone)/ConfirmBtn\nwait 0.3\n"
                + "tap UICanvas/ScoreArea/AddScoreBtn\nwait 1.3\nscreen\nkey back\nwait 0.3\n"
                + "tap UICanvas/IntimacyArea\nwait 0.3\nscreen\nkey back\nwait 0.3\n"
                + "tap UICanvas/IntimacyArea\nwait 0.3\ntap UICanvas/GetIntimacyPanel(Clone)/CancelBtn\nwait 0.3\n"
                + "tap UICanvas/ShopBtn\nwait 0.8\ntap " + Gift + "40102\nwait 0.6\nkey back\nwait 0.3\nscreen\nkey back\nwait 0.3\nscreen");

            string[] s = Screens(log);
            Assert.True(s.Length == 6, log);
            // The account the host switched to logs in from the avatar page: the guide, then its points.
            Assert.Contains("cmd 4005 AvataUserLoginRequest uid=20001 botId=14004 -> ret=0 msg= income{type=0 score=100 intimacy=0} loginType=1", log);
            Assert.NotNull(Shown(s[0], "UICanvas/GuidePanel/PanelFirst"));
            Assert.Null(Shown(s[1], "UICanvas/GuidePanel"));
            Assert.Equal("text=\"100\"", Shown(s[1], "UICanvas/HistoryFirstTimeScorePanel(Clone)/Content"));
            // The score popup's intro clip hides its content and button at its start and shows them at its end.
            Assert.Matches("OnPlayStart===[\\s\\S]*OnPlayEnd===", log);
            Assert.Matches("^text=\"获得 .+ 积分\"$", Shown(s[2], "UICanvas/GetScorePanel(Clone)/Content"));
            Assert.NotNull(Shown(s[2], "UICanvas/GetScorePanel(Clone)/ConfirmBtn"));
            Assert.Null(Shown(s[2], "UICanvas/GetScorePanel(Clone)/OkBtn"));
            Assert.Null(Shown(s[3], "UICanvas/GetScorePanel(Clone)"));
            Assert.NotNull(Shown(s[3], "UICanvas/GetIntimacyPanel(Clone)"));
            // Its cancel button gives the touch back, as the back key does.
            int cancelled = log.LastIndexOf("loadResouceLocal gameObject = GetIntimacyPanel(Clone)");
            Assert.Contains("set touch-->True", log.Substring(cancelled, log.IndexOf("buypanel OnDisable", cancelled) - cancelled));
            // Back closes the buy popup over the shop, then the shop.
            Assert.Null(Shown(s[4], "UICanvas/BuyPanel(Clone)"));
            Assert.NotNull(Shown(s[4], "UICanvas/StorePanel"));
            Assert.Null(Shown(s[5], "UICanvas/StorePanel"));
            Assert.NotNull(Shown(s[5], "UICanvas/ShopBtn"));
        }
    }
}
