using Xunit;

namespace Tests
{
    /// <summary>The screen effects of the older code that the program reaches from its start. The older director bridge
    /// (UnityDirector, C2JavaBridge, ...), ResLoading / ResLoadingUI and the developer test scripts are
    /// only compiled: no scene, prefab or call of this program reaches them (README, "Files of src/ left out
    /// of the build").</summary>
    public class LegacyTests
    {
        [Fact]
        public void ActivatingADownloadedCardCapturesTheScreenIntoTheUiEffectAndOpensTheScene()
        {
            string data = HostRun.NewDataFolder();
            // First start: the packages are downloaded and the avatar scene opens.
            string first = HostRun.Run(data, "wait 8\nscreen");
            Assert.Contains("UICanvas/ScoreArea/ScoreText text=\"600\"", first);

            // Second start: the cards show while the cached scene loads; the card's activate button finds
            // nothing to download, so CharacterItem captures the screen (GraphicUtilities) into the UI
            // effect's image and opens the scene.
            string log = HostRun.Run(data,
                "wait 1.4\nscreen\ntap Canvas/Scroll View/Viewport/CharacterPanel/Character_14004/DownloadBtn\nwait 0.1\nscreen\nwait 5\nscreen");

            int tap = log.IndexOf("reportActionUnity(300101, 301600, , 01, 004, 03, 200, )");
            Assert.True(tap > 0, log);
            // Before the tap the image is empty; after it, it holds the captured texture (blank: nothing is drawn).
            Assert.Contains("Canvas/UIEffect/EffectOri rawimage=none\n", log.Substring(0, tap));
            Assert.Contains("Canvas/UIEffect/EffectOri rawimage=\n", log.Substring(tap));
            Assert.Contains("UICanvas/ScoreArea/ScoreText text=\"600\"", log.Substring(tap));
        }
    }
}
