/*
 * Drives the game's start sequence. StartScene builds the loading view with a hidden no-network
 * dialog and then adds CNBGameSetUp, and each test advances simulated time with TestEnv.Run before
 * asserting on the active scene, open views, the progress bar's size and the remote config. The
 * fields keep the bar, the dialog and its close button so tests can read or press them after the
 * scene is built. One test captures Console output to check that no "Error" text is logged.
 * Another points GiftConfigCache.ConfigPath at a missing file to force the no-network path, then
 * restores it and lets the retry finish.
 */
using System.IO;
using CNBGame;
using EvveRix;
using FennoTro;
using GiftClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start: CNBGameSetUp with the loading view, as the Player builds the start scene.</summary>
    public class StartTests : GameTest
    {
        /// <summary>
        /// Set by StartScene; its RectTransform sizeDelta is the loading bar the tests measure.
        /// </summary>
        private GameObject _process;
        private CNBCommonDialogView _noNetwork;
        private Button _close;

        /// <summary>The loading view as Player/Program.cs builds it; its no-network view is a dialog with mask, container and close button.</summary>
        private void StartScene()
        {
            TestEnv.Atlases();
            var root = new GameObject("CNBLoadingView");
            // Unity delays Awake for components added to an inactive object, so CNBLoadingView
            // wakes only when the root is activated below, after noNetworkView and the dialog's
            // fields are assigned.
            root.SetActive(false);
            root.AddComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1920f);
            TestEnv.Child(root, "Loading", typeof(RectTransform));
            _process = TestEnv.Child(root, "Process", typeof(RectTransform));
            var noNetwork = TestEnv.Child(root, "NoNetworkView", typeof(Image));
            // The dialog starts hidden; the network test expects the set-up to show it.
            noNetwork.SetActive(false);
            _noNetwork = noNetwork.AddComponent<CNBCommonDialogView>();
            // The dialog's container and close fields are set by name, pointing at children built
            // here.
            TestEnv.Set(_noNetwork, "container", TestEnv.Child(noNetwork, "Container").transform);
            _close = TestEnv.Child(noNetwork, "Close", typeof(Button)).GetComponent<Button>();
            TestEnv.Set(_noNetwork, "close", _close);
            root.AddComponent<CNBLoadingView>().noNetworkView = _noNetwork;
            root.SetActive(true);
            // CNBGameSetUp goes on its own object and is added last, so it starts with the loading
            // view already live.
            new GameObject("CNBGameSetUp").AddComponent<CNBGameSetUp>();
        }

        /// <summary>J1: the set-up loads every table, the bar fills, CNB_Main loads, the game is loaded and the home view shown; the transition mask then plays on unscaled time.</summary>
        [Fact]
        public void StartLoadsTablesFillsBarAndOpensHome()
        {
            // The real writer is saved so the finally block can restore it even if an assertion
            // fails; otherwise later tests would keep writing into the StringWriter.
            var console = System.Console.Out;
            var log = new StringWriter();
            System.Console.SetOut(log);
            try
            {
                StartScene();
                TestEnv.Run(1f);
                // After one second the main scene must not be active yet, so loading is not
                // instant; the next second lets it finish.
                Assert.NotEqual("CNB_Main", SceneManager.GetActiveScene().name);
                TestEnv.Run(1f);
            }
            finally
            {
                System.Console.SetOut(console);
            }

            Assert.Empty(EngineLoop.Errors);
            Assert.DoesNotContain("Error", log.ToString());
            // The bar must end at exactly this size once loading completes.
            Assert.Equal(new Vector2(866f, 76f), _process.GetComponent<RectTransform>().sizeDelta);
            Assert.Equal("CNB_Main", SceneManager.GetActiveScene().name);
            var controller = Object.FindObjectOfType<CNBGameController>();
            Assert.NotNull(controller.transform.Find("CNBGameView(Clone)"));
            Assert.NotNull(WindowManager.GetView("HomeView/PNBHomeView"));
            Assert.NotNull(Singleton<GiftConfigCache>.Instance.RemoteConfig);

            // With timeScale at 0, scaled time stands still, so the callbacks can only fire if the
            // mask runs on unscaled time. The checks pin the cover between 0.15 s and 0.25 s and
            // the finish between 0.25 s and 0.45 s.
            Time.timeScale = 0;
            bool covered = false, finished = false;
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() => covered = true, () => finished = true);
            TestEnv.Run(0.15f);
            Assert.False(covered);
            TestEnv.Run(0.1f);
            Assert.True(covered);
            Assert.False(finished);
            TestEnv.Run(0.2f);
            Assert.True(finished);
        }

        /// <summary>J1: an atlas sprite looked up before the set-up is found, and the set-up's atlas step still runs.</summary>
        [Fact]
        public void SpriteLookedUpBeforeSetUp()
        {
            // The sprite is injected into the atlas prefab's CNBSpriteData and looked up before
            // any CNBGameSetUp exists.
            var sprite = new Sprite { name = "cnb_wing_plane_1" };
            TestEnv.Atlases();
            Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasMainView").GetComponent<CNBUtil.CNBSpriteData>().sprites = new[] { sprite };
            Assert.Same(sprite, CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_wing_plane_1"));
            new GameObject("CNBGameSetUp").AddComponent<CNBGameSetUp>();
            TestEnv.Run(0.5f);
            Assert.Empty(EngineLoop.Errors);
            // The same instance is still returned after the set-up's atlas step has had half a
            // second to run.
            Assert.Same(sprite, CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_wing_plane_1"));
        }

        /// <summary>Without a remote config the no-network view shows and nothing loads; closing it runs the set-up again after 1 s.</summary>
        [Fact]
        public void NetworkErrorShowsNoNetworkViewAndDismissRetries()
        {
            // Kept so the finally block restores the path for later tests.
            var configPath = GiftConfigCache.ConfigPath;
            // A file that does not exist in the temp folder makes the remote config load fail.
            GiftConfigCache.ConfigPath = Path.Combine(Path.GetTempPath(), "no_such_config.json");
            try
            {
                StartScene();
                // Captured before time runs; an unchanged size two seconds later shows the bar
                // made no progress.
                var bar = _process.GetComponent<RectTransform>().sizeDelta;
                TestEnv.Run(2f);

                Assert.True(_noNetwork.gameObject.activeSelf);
                Assert.Equal(bar, _process.GetComponent<RectTransform>().sizeDelta);

                // Restored before pressing close so the retry can find the config.
                GiftConfigCache.ConfigPath = configPath;
                _close.onClick.Invoke();
                TestEnv.Run(0.5f);
                Assert.False(_noNetwork.gameObject.activeSelf);
                TestEnv.Run(0.75f);
                // Still null 1.25 s after the press but set by 1.5 s, which pins when the retry
                // happens.
                Assert.Null(Singleton<GiftConfigCache>.Instance.RemoteConfig);
                TestEnv.Run(0.25f);
                Assert.NotNull(Singleton<GiftConfigCache>.Instance.RemoteConfig);
                TestEnv.Run(2f);

                Assert.Empty(EngineLoop.Errors);
                Assert.Equal("CNB_Main", SceneManager.GetActiveScene().name);
                Assert.NotNull(WindowManager.GetView("HomeView/PNBHomeView"));
            }
            finally
            {
                GiftConfigCache.ConfigPath = configPath;
            }
        }
    }
}
