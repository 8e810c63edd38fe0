using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CNBAnimation;
using CNBData;
using CNBGame;
using CNBGameGunCarriage;
using CNBGameModel;
using CNBWindow;
using EvveRix;
using FennoTro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The in-game screens on a round entered as the map enters one (OnEnterGame), with the prefabs the screens bind.</summary>
    public class InGameTests : GameTest
    {
        private CNBGameController _gc;
        private GameObject _bullet;

        /// <summary>A child named after the field and bound to it, as the prefab holds it.</summary>
        private static GameObject Bind(Component view, string field, params Type[] components)
        {
            var go = TestEnv.Child(view.gameObject, field, components.Prepend(typeof(RectTransform)).ToArray());
            Type type = null;
            for (var t = view.GetType(); type == null; t = t.BaseType)
            {
                type = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.FieldType;
            }
            TestEnv.Set(view, field, type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type));
            return go;
        }

        private static T Binds<T>(T view, params string[] fields) where T : Component
        {
            foreach (var f in fields)
            {
                Bind(view, f);
            }
            return view;
        }

        private static T View<T>(string path, params string[] fields) where T : Component
        {
            return Binds(EngineLoop.CreatePrefab("Prefabs/View/" + path).AddComponent<T>(), fields);
        }

        /// <summary>A window (CNBWindowBase) with its mask image and container.</summary>
        private static T Window<T>(string path, params string[] fields) where T : CNBWindowBase
        {
            var view = View<T>(path, fields.Append("container").ToArray());
            view.gameObject.AddComponent<Image>();
            return view;
        }

        private static void Bottom(Component view)
        {
            Binds(Bind(view, "_bottomObj").AddComponent<PNBResultBottom>(), "_goToMain", "_goToUpgrade", "_goToPlay", "_playDes");
        }

        /// <summary>The start scene's set-up, then CNB_Main with the scene's objects, pools and the in-game prefabs.</summary>
        private void LoadMain()
        {
            TestEnv.SetUp();
            TestEnv.RoundPrefabs();
            var coins = new GameObject("CNBGameCoinCollectionLauncher");
            TestEnv.Child(coins, "icon");
            coins.AddComponent<CNBGameCoinCollectionLauncher>();
            TestEnv.Set(new GameObject("CNBEffectLauncher").AddComponent<CNBEffectLauncher>(), "planeBoomSingle", new GameObject("PlaneBoom", typeof(ParticleSystem)));
            new GameObject("CNBGameBGAnimation").AddComponent<CNBGameBGAnimation>();
            _bullet = new GameObject("CNBBullet", typeof(RectTransform), typeof(CNBBullet));
            EngineLoop.CreatePrefab("Prefabs/View/PNBFingerUpSlowView").AddComponent<PNBFingerUpSlowView>().gameObject.AddComponent<Image>();

            var gameView = View<CNBGameView>("CNBGameView", "background", "frontBG");
            var carriage = TestEnv.Child(gameView.gameObject, "GunCarriage", typeof(RectTransform), typeof(CNBGunCarriageMoveController));
            carriage.GetComponent<CNBGunCarriageMoveController>().GameObjectType = CNBGameObjectType.GunCarriage;
            TestEnv.Set(carriage.AddComponent<CNBGunCarriage>(), "_wingPlaneContainer", TestEnv.Child(carriage, "WingPlanes"));
            var status = Binds(TestEnv.Child(gameView.gameObject, "DoubleStatus").AddComponent<CNBDoubleStatuView>(), "statusContent", "statuPlane");
            var pause = EngineLoop.CreatePrefab("Prefabs/CNBGamePauseWidget");
            TestEnv.Child(pause, "PauseBg", typeof(Button));
            pause.AddComponent<CNBInOutAnim>();
            pause.AddComponent<CNBGamePauseWidget>();
            TestEnv.Set(status, "pauseWidgetPre", pause);

            var package = EngineLoop.CreatePrefab("Prefabs/View/CNBUserPackageView").AddComponent<CNBUserPackage>();
            Bind(Binds(TestEnv.Child(package.gameObject, "CNBCoinView", typeof(CNBInOutAnim)).AddComponent<CNBCoinView>(), "coinNum", "addImg", "Icon"), "coinUI", typeof(Button), typeof(Image));
            Bind(Binds(TestEnv.Child(package.gameObject, "CNBDiamondView", typeof(CNBInOutAnim)).AddComponent<CNBDiamondView>(), "diamondNum", "addImg", "Icon"), "addDiamond", typeof(Image));

            View<PNBHomeView>("HomeView/PNBHomeView", "_EnterGameBtn");
            Window<PNBLeaveGameView>("PNBLeaveGameView", "ExitBtn", "BackBtn");
            View<CNBGameTipView>("CNBGameTipView", "_tip");
            View<CNBScoreView>("CNBScoreView", "score", "curLevel", "coinNum", "process", "bossIconRight", "bg", "coinUI");
            var bossHp = View<CNBBossHPView>("CNBBossHPView", "process", "processAll", "tipBg", "tip");
            TestEnv.Get<Transform>(bossHp, "process").localScale = new Vector3(0, 1, 1);
            TestEnv.Get<GameObject>(bossHp, "processAll").SetActive(false);
            var pauseView = Window<CNBPauseView>("CNBPauseView");
            TestEnv.Child(pauseView.gameObject, "ResumeBtn", typeof(Button));
            Window<CNBContinueView>("CNBContinueView", "videoBtn", "diamondBtn", "backBtn", "vipContinueBtn", "process", "diamondNum", "videoIcon");
            // The store is another screen's: here it only answers the continue view's hook.
            var store = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBDiamondStoreView").AddComponent<CNBDiamondStoreView>();
            store.gameObject.SetActive(false);
            var result = View<CNBResultView>("CNBGameResultView", "normalBtn", "doubleBtn", "curScore", "bestScore", "bonusContainer", "bossIcon", "curLevel", "process",
                "_rewardBtns", "_tipTextObj", "baseCoins", "multiple", "multipleCoins", "videoBtnContainer");
            Bottom(result);
            var levelUp = View<CNBLevelUpResultView>("CNBLevelUpResultView", "normalBtn", "doubleBtn", "curScore", "bestScore", "mask", "bonusContainer", "curLevel",
                "baseCoins", "multiple", "multipleCoins", "videoBtnContainer", "_rewardBtns", "coinContainer", "RateUsReward");
            Bind(levelUp, "RateUs", typeof(Image)).AddComponent<CNBWindowBase>();
            Bind(levelUp, "RateUsActionBtn", typeof(Button));
            Bottom(levelUp);
            Binds(Bind(levelUp, "_tipTextObj").AddComponent<PNBDisplayLevelWidget>(), "_curLevelText", "_lastLevelText", "_nestLevelText", "_curLevelBossObj", "_lastLevelBossObj",
                "_nestLevelBossObj", "_lastLevelObj", "_lastTipIconObj");
            foreach (var view in new Component[] { result, levelUp })
            {
                view.gameObject.AddComponent<CanvasGroup>();
                TestEnv.Child(TestEnv.Get<Text>(view, "bestScore").gameObject, "Best");
            }

            // Today's reward was shown earlier in this session, so home opens no pop-up.
            CNBDailyFunctionDataManager.Instance.HasShowDailyRewardInWindowQueue = true;
            SceneManager.LoadScene("CNB_Main");
            _gc = CNBGameController.Instance;
            TestEnv.Run(0.1f);
        }

        private void StartRound(int level)
        {
            LoadMain();
            _gc.CurrentGameLevel = level;
            NotificationCenter.DefaultCenter.PostNotification(_gc, "OnEnterGame");
            TestEnv.Run(2.2f);
        }

        private static T Open<T>(string name) where T : Component => WindowManager.GetView(name)?.GetComponent<T>();

        private static Button Btn(Component view, string field) => TestEnv.Get<Button>(view, field);

        private static CNBPlaneBrick[] Bricks() => CNBBrickLauncher.Instance.GetComponentsInChildren<CNBPlaneBrick>();

        /// <summary>Plays the engine's physics: the bullet hits every brick once per 0.1 s until the condition holds.</summary>
        private void ShootUntil(Func<bool> done, float seconds = 200f)
        {
            for (var t = 0f; !done() && t < seconds; t += 0.1f)
            {
                foreach (var brick in Bricks())
                {
                    brick.OnCollisionEnter2D(new Collision2D(_bullet));
                }
                TestEnv.Run(0.1f);
            }
            Assert.True(done());
        }

        /// <summary>A brick hits the plane: the crash freezes time for 1.8 real seconds, then the round offers the continue view.</summary>
        private CNBContinueView Crash()
        {
            ShootUntil(() => Bricks().Length > 0);
            Bricks()[0].OnCollisionEnter2D(new Collision2D(CNBGunCarriage.Instance.gameObject));
            Assert.Equal(0f, Time.timeScale);
            TestEnv.Run(1.9f);
            Assert.Equal(CNBGameStatus.Wait, _gc.CurGameStatus);
            return Open<CNBContinueView>("CNBContinueView");
        }

        /// <summary>HUD: the score view follows the score, the progress bar and the collected coins of the round.</summary>
        [Fact]
        public void ScoreViewFollowsScoreProgressAndCoins()
        {
            StartRound(1);
            var score = Open<CNBScoreView>("CNBScoreView");
            Assert.Equal("1", TestEnv.Get<Text>(score, "curLevel").text);
            Assert.False(TestEnv.Get<Image>(score, "bossIconRight").gameObject.activeSelf);

            ShootUntil(() => _gc.CurCoin > 0);
            TestEnv.Run(0.3f);

            Assert.Empty(EngineLoop.Errors);
            Assert.True(_gc.CurScore > 0);
            Assert.Equal(CNBDataMananger.DoubleNumberFormat(_gc.CurScore), TestEnv.Get<Text>(score, "score").text);
            Assert.Equal((1 - _gc.CurUpGradeProcess) * 744, TestEnv.Get<RectTransform>(score, "process").sizeDelta.x, 2);
            Assert.Equal(_gc.CurCoin.ToString(), TestEnv.Get<Text>(score, "coinNum").text);
        }

        /// <summary>On a boss level the boss brings the HP view (warning, then the bar filled), and the bar follows the boss's remaining number.</summary>
        [Fact]
        public void BossHpViewShowsAndFollowsTheBoss()
        {
            StartRound(5);
            var score = Open<CNBScoreView>("CNBScoreView");
            Assert.True(TestEnv.Get<Image>(score, "bossIconRight").gameObject.activeSelf);

            ShootUntil(() => Open<CNBBossHPView>("CNBBossHPView") != null);
            var hp = Open<CNBBossHPView>("CNBBossHPView");
            var boss = Bricks().Single(b => b.CurBrickInfo == PNBLevelValueManager.Instance.GetBossBrickInfo());
            Assert.False(TestEnv.Get<GameObject>(score, "bg").activeSelf);
            TestEnv.Run(1f);
            Assert.True(TestEnv.Get<GameObject>(hp, "tipBg").activeSelf);
            TestEnv.Run(1.1f);
            Assert.False(TestEnv.Get<GameObject>(hp, "tipBg").activeSelf);
            Assert.True(TestEnv.Get<GameObject>(hp, "processAll").activeSelf);
            TestEnv.Run(2f);
            Assert.Equal(1f, TestEnv.Get<Transform>(hp, "process").localScale.x, 3);

            boss.OnCollisionEnter2D(new Collision2D(_bullet));
            TestEnv.Run(0.3f);

            Assert.Empty(EngineLoop.Errors);
            Assert.True(boss._curNumber < boss.CurBrickInfo.InitialNumber);
            Assert.Equal((float)(boss._curNumber / boss.CurBrickInfo.InitialNumber), TestEnv.Get<Transform>(hp, "process").localScale.x, 3);
        }

        /// <summary>J18: the pause button pauses the round and freezes time under the pause view; resume ramps time back to 1 over 2 s and closes it.</summary>
        [Fact]
        public void PauseFreezesTimeAndResumeRestoresIt()
        {
            StartRound(1);
            var widget = UnityEngine.Object.FindObjectOfType<CNBGamePauseWidget>();
            var pauseBtn = widget.transform.Find("PauseBg").GetComponent<Button>();

            pauseBtn.onClick.Invoke();
            TestEnv.Run(0.1f);
            pauseBtn.onClick.Invoke();

            Assert.Equal(CNBGameStatus.Wait, _gc.CurGameStatus);
            Assert.Equal(0f, Time.timeScale);
            var pause = WindowManagerV2.GetView("CNBPauseView", 5);
            Assert.Single(WindowManagerV2.GetWindow(5, false, 0).transform.Cast<Transform>());

            pause.transform.Find("ResumeBtn").GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(1f);
            Assert.Equal(CNBGameStatus.Gaming, _gc.CurGameStatus);
            Assert.InRange(Time.timeScale, 0.01f, 0.2f);
            TestEnv.Run(1.1f);

            Assert.Empty(EngineLoop.Errors);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(WindowManagerV2.GetView("CNBPauseView", 5));
        }

        /// <summary>Lifting the finger while playing slows the round to a tenth under the slow view; the next touch closes it and restores the speed.</summary>
        [Fact]
        public void FingerUpSlowsTheRoundUntilTheNextTouch()
        {
            StartRound(1);
            FingerGestures.FingerDown(new Vector2(540, 300));
            TestEnv.Run(0.5f);
            FingerGestures.FingerUp(new Vector2(540, 300));
            TestEnv.Run(0.1f);
            Assert.NotNull(Open<PNBFingerUpSlowView>("PNBFingerUpSlowView"));
            Assert.Equal(0.1f, Time.timeScale);

            FingerGestures.FingerDown(new Vector2(540, 300));
            TestEnv.Run(0.1f);

            Assert.Empty(EngineLoop.Errors);
            Assert.Null(Open<PNBFingerUpSlowView>("PNBFingerUpSlowView"));
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>J18: on home, back opens the leave dialog; its Back closes it and Exit quits the application.</summary>
        [Fact]
        public void LeaveDialogBackClosesAndExitQuits()
        {
            LoadMain();
            Application.QuitRequested = false;
            TestEnv.Run(0.1f);
            EngineLoop.KeyDown(KeyCode.Escape);
            TestEnv.Run(0.1f);
            var leave = WindowManagerV2.GetView("PNBLeaveGameView", 5).GetComponent<PNBLeaveGameView>();

            leave.BackBtn.onClick.Invoke();
            TestEnv.Run(0.5f);
            Assert.Null(WindowManagerV2.GetView("PNBLeaveGameView", 5));
            Assert.False(Application.QuitRequested);

            EngineLoop.KeyDown(KeyCode.Escape);
            TestEnv.Run(0.1f);
            WindowManagerV2.GetView("PNBLeaveGameView", 5).GetComponent<PNBLeaveGameView>().ExitBtn.onClick.Invoke();

            Assert.Empty(EngineLoop.Errors);
            Assert.True(Application.QuitRequested);
        }

        /// <summary>J4: after a crash the continue view revives by diamonds (costing continueDiamondCost), by video or by the VIP continue (whose countdown then runs out while the view closes); the plane is invincible until its shield ends, and the round is Gaming again.</summary>
        [Theory]
        [InlineData("diamondBtn")]
        [InlineData("videoBtn")]
        [InlineData("vipContinueBtn")]
        public void ContinueRevivesByDiamondsOrVideo(string button)
        {
            StartRound(1);
            var cost = CNBDataMananger.Instance.continueDiamondCost;
            CNBDataMananger.Instance.Diamond = cost + 2;
            var view = Crash();
            TestEnv.Run(0.1f);
            Assert.Equal(cost.ToString(), TestEnv.Get<Text>(view, "diamondNum").text);
            var diamonds = UnityEngine.Object.FindObjectOfType<CNBDiamondView>().transform;
            TestEnv.Run(0.3f);
            Assert.Equal(Vector3.one, diamonds.localScale);

            if (button == "vipContinueBtn")
            {
                TestEnv.Run(4.2f);
            }
            Btn(view, button).onClick.Invoke();
            TestEnv.Run(0.5f);

            Assert.Equal(button == "diamondBtn" ? 2 : cost + 2, CNBDataMananger.Instance.Diamond);
            Assert.Equal(CNBGameStatus.Gaming, _gc.CurGameStatus);
            Assert.Null(Open<CNBContinueView>("CNBContinueView"));
            Assert.Equal(CNBGameController.CNBGunCarriageInvincibleLayer, CNBGunCarriage.Instance.gameObject.layer);
            TestEnv.Run(4f);
            Assert.Equal(Vector3.zero, diamonds.localScale);
            Assert.Equal(CNBGameController.CNBGunCarriageLayer, CNBGunCarriage.Instance.gameObject.layer);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J4: with too few diamonds the diamond button only opens the store and stops the countdown; once the store is left the countdown runs out and the round is over, ending on the result view.</summary>
        [Fact]
        public void ContinueWithTooFewDiamondsOpensStoreAndCountdownEndsInGameOver()
        {
            StartRound(1);
            CNBDataMananger.Instance.Diamond = CNBDataMananger.Instance.continueDiamondCost - 1;
            var view = Crash();
            TestEnv.Run(0.1f);

            Btn(view, "diamondBtn").onClick.Invoke();
            TestEnv.Run(6f);
            Assert.Equal(CNBGameStatus.Wait, _gc.CurGameStatus);
            Assert.Equal(CNBDataMananger.Instance.continueDiamondCost - 1, CNBDataMananger.Instance.Diamond);
            var store = WindowManagerV2.GetView("StoreView/CNBDiamondStoreView", 5).GetComponent<CNBDiamondStoreView>();

            store.OnClickBackBtn();
            TestEnv.Run(5.2f);
            Assert.Equal(CNBGameStatus.GameOver, _gc.CurGameStatus);
            Assert.Null(Open<CNBResultView>("CNBGameResultView"));
            TestEnv.Run(1.1f);

            Assert.Empty(EngineLoop.Errors);
            Assert.Null(Open<CNBScoreView>("CNBScoreView"));
            Assert.NotNull(Open<CNBResultView>("CNBGameResultView"));
        }

        /// <summary>The shown base coins (the round's coins adjusted to the shown multiple, x2 by the remote config), one of the expected, and the multiplied amount.</summary>
        private int[] ShownCoins(Component view, params int[] expected)
        {
            TestEnv.Run(1.1f);
            Assert.True(Btn(view, "normalBtn").interactable && Btn(view, "doubleBtn").interactable);
            var shown = int.Parse(TestEnv.Get<Text>(view, "baseCoins").text, NumberStyles.AllowThousands);
            Assert.Contains(shown, expected);
            Assert.Equal("x2", TestEnv.Get<Text>(view, "multiple").text);
            Assert.Equal(CNBDataMananger.NumberFormat(shown * 2), TestEnv.Get<Text>(view, "multipleCoins").text);
            return new[] { shown, shown * 2 };
        }

        /// <summary>The button pays the coins once, after the blast and a second, and the round ends on the home view.</summary>
        private void PayOnceAndGoHome(Component view, string button, int paid)
        {
            // The offline bonus has just been collected, so home opens no pop-up.
            CNBOfflineDataManager.Instance.CollectOfflineCoins();
            var coinBefore = CNBDataMananger.Instance.Coin;
            Btn(view, button).onClick.Invoke();
            TestEnv.Run(0.9f);
            Assert.Equal(coinBefore, CNBDataMananger.Instance.Coin);
            TestEnv.Run(3f);
            Assert.Empty(EngineLoop.Errors);
            Assert.Equal(coinBefore + paid, CNBDataMananger.Instance.Coin);
            Assert.Equal(CNBGameStatus.Idle, _gc.CurGameStatus);
            Assert.NotNull(Open<PNBHomeView>("HomeView/PNBHomeView"));
            Assert.Null(Open<CNBScoreView>("CNBScoreView"));
        }

        /// <summary>J4: with no video ready and too few diamonds a crash offers no revive: the round ends in GameOver.</summary>
        [Fact]
        public void CrashWithoutVideoOrDiamondsEndsTheRound()
        {
            StartRound(1);
            GiftVideoAds.GiftVideoAdsHelper.Instance.Ready = false;
            CNBDataMananger.Instance.Diamond = CNBDataMananger.Instance.continueDiamondCost - 1;
            ShootUntil(() => Bricks().Length > 0);
            Bricks()[0].OnCollisionEnter2D(new Collision2D(CNBGunCarriage.Instance.gameObject));
            TestEnv.Run(1.9f);

            Assert.Equal(CNBGameStatus.GameOver, _gc.CurGameStatus);
            Assert.Null(Open<CNBContinueView>("CNBContinueView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J5: after a declined continue, the result view shows the round's coins and multiple and pays them once, plain or multiplied after a video, then goes home.</summary>
        [Theory]
        [InlineData("normalBtn")]
        [InlineData("doubleBtn")]
        public void ResultViewPaysCoinsOnceAndGoesHome(string button)
        {
            StartRound(1);
            ShootUntil(() => _gc.CurCoin > 0);
            Btn(Crash(), "backBtn").onClick.Invoke();
            TestEnv.Run(1.2f);
            var view = Open<CNBResultView>("CNBGameResultView");
            Assert.Equal(CNBDataMananger.DoubleNumberFormat(_gc.CurScore), TestEnv.Get<Text>(view, "curScore").text);
            // The game-over video multiple is drawn from 2 or 3.
            var shown = ShownCoins(view, _gc.CurCoin, (_gc.CurCoin * 3 + 1) / 2);

            PayOnceAndGoHome(view, button, shown[button == "normalBtn" ? 0 : 1]);
            Assert.Null(Open<CNBResultView>("CNBGameResultView"));
        }

        /// <summary>J5: after a victory the level-up view shows the coins and multiple and pays them once (plain, or multiplied after a video) before going home, or continues into the next level.</summary>
        [Theory]
        [InlineData("normalBtn")]
        [InlineData("doubleBtn")]
        [InlineData("next")]
        public void LevelUpViewPaysOnceOrContinuesToNextLevel(string button)
        {
            StartRound(1);
            // The level-up video multiple, set apart from the game-over draw (2 or 3).
            TestEnv.Get<CNBGameResultRewardMultipleTypeModel>(typeof(CNBGameDataSetting), "MeetRequirementsGameResultRewardMultipleType").LevelUpVideoMultiple = 4;
            ShootUntil(() => Open<CNBLevelUpResultView>("CNBLevelUpResultView") != null);
            var view = Open<CNBLevelUpResultView>("CNBLevelUpResultView");
            Assert.Equal(2, CNBGameData.Instance.GameLevel);
            Assert.Null(Open<CNBScoreView>("CNBScoreView"));
            var levels = view.GetComponentInChildren<PNBDisplayLevelWidget>();
            Assert.Equal("1 2 3", string.Join(" ", new[] { "_lastLevelText", "_curLevelText", "_nestLevelText" }.Select(f => TestEnv.Get<Text>(levels, f).text)));
            Assert.True(TestEnv.Get<GameObject>(levels, "_curLevelBossObj").activeSelf);
            var shown = ShownCoins(view, _gc.CurCoin * 2);
            var coinBefore = CNBDataMananger.Instance.Coin;
            var vitality = CNBDataMananger.Instance.Vitality;

            if (button != "next")
            {
                PayOnceAndGoHome(view, button, shown[button == "normalBtn" ? 0 : 1]);
                Assert.Null(Open<CNBLevelUpResultView>("CNBLevelUpResultView"));
                return;
            }
            TestEnv.Get<Button>(TestEnv.Get<GameObject>(view, "_bottomObj").GetComponent<PNBResultBottom>(), "_goToPlay").onClick.Invoke();
            TestEnv.Run(2.5f);

            Assert.Empty(EngineLoop.Errors);
            Assert.Equal(coinBefore, CNBDataMananger.Instance.Coin);
            Assert.Null(Open<CNBLevelUpResultView>("CNBLevelUpResultView"));
            Assert.Equal(2, _gc.CurrentGameLevel);
            Assert.Equal(CNBGameStatus.Gaming, _gc.CurGameStatus);
            Assert.Equal(vitality - 5, CNBDataMananger.Instance.Vitality);
            Assert.Equal("2", TestEnv.Get<Text>(Open<CNBScoreView>("CNBScoreView"), "curLevel").text);
            Assert.True(Bricks().Length > 0);
        }
    }
}
