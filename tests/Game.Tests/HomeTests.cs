/*
 * Starts the game the way it boots (CNBGameSetUp, then loading CNB_Main) over a hand-built home
 * view prefab, then drives its buttons, tabs, upgrade rows, wing-plane tab, guides and pop-up
 * queue. The prefabs are built with Bind, which names each child after the serialized field it
 * fills and gives it that field's component type, so the views receive the references a saved
 * prefab would give them. Buttons are pressed by invoking onClick on the component held in a
 * field, and time moves through TestEnv.Run or RunUntil. Every test ends by asserting that the
 * engine loop recorded no errors.
 */
using System;
using System.Reflection;
using CNBData;
using CNBGame;
using CNBWindow;
using EvveRix;
using FennoTro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>J19, J6, J7, J20: the home, upgrade and wing-plane screens, the guides and the home pop-up queue.</summary>
    public class HomeTests : GameTest
    {
        /// <summary>
        /// Resource path of the home view, used both to build its prefab and to look the open view
        /// up.
        /// </summary>
        private const string HomeName = "HomeView/PNBHomeView";

        /// <summary>J19: the daily tasks and daily reward entry buttons open their screens; with enough vitality the start button starts a round behind the transition, charging 5 vitality, and swaps the home view for the score view.</summary>
        [Fact]
        public void EnterGameStartsARound()
        {
            var home = Boot();
            // Both entry buttons are pressed before the start button; each opens its own view.
            home.GetComponentInChildren<CNBDailyTasksWidget>().transform.Find("EnterBtn").GetComponent<Button>().onClick.Invoke();
            home.GetComponentInChildren<DALTALINDailyRewardWidget>().transform.Find("EnterBtn").GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(0.5f);
            Assert.NotNull(WindowManager.GetView("DailyTasks/CNBDailyTasksView"));
            Assert.NotNull(WindowManager.GetView("DailyReward/DALTALINDailyRewardView"));

            // Starting from the default 100 vitality takes 5, leaving 95; the guide is recorded as
            // shown and the home view is replaced by the score view.
            Press(home, "_EnterGameBtn");
            TestEnv.Run(0.5f);

            var game = MonoSingleton<CNBGameController>.Instance;
            Assert.Equal(CNBGameStatus.Gaming, game.CurGameStatus);
            Assert.Equal(95, CNBDataMananger.Instance.Vitality);
            Assert.True(CNBDataMananger.Instance.HasShowGuide);
            Assert.Null(WindowManager.GetView(HomeName));
            Assert.NotNull(WindowManager.GetView("CNBScoreView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J19: below 5 vitality the start button opens the energy store above the other canvases and starts nothing.</summary>
        [Fact]
        public void EnterGameWithoutVitalityOpensTheEnergyStore()
        {
            var home = Boot();
            // 4 is below the 5 a round costs.
            CNBDataMananger.Instance.Vitality = 4;
            Press(home, "_EnterGameBtn");
            TestEnv.Run(0.5f);

            var store = WindowManagerV2.GetView("PNBEnergyStoreView", 5);
            // The energy store is looked up on layer 5 and expected at sorting order 24; no round
            // starts, vitality stays 4 and the home view stays open.
            Assert.Equal(24, store.GetComponent<Canvas>().sortingOrder);
            Assert.NotEqual(CNBGameStatus.Gaming, MonoSingleton<CNBGameController>.Instance.CurGameStatus);
            Assert.Equal(4, CNBDataMananger.Instance.Vitality);
            // The vitality label shows current over maximum, here 4/100.
            Assert.Equal("4/100", TestEnv.Get<Text>(home.GetComponentInChildren<CNBHomeVITView>(), "VITNum").text);
            Assert.NotNull(WindowManager.GetView(HomeName));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J19: a slot button shows the wing-plane tab; the start button off the plane tab only switches back to it.</summary>
        [Fact]
        public void TabsSwitchAndStartFirstReturnsToThePlaneTab()
        {
            var home = Boot();
            var tabs = TestEnv.Get<PNBHomeTabView>(home, "_tabView");
            var planes = TestEnv.Get<Transform>(home, "_planesContainerTra").GetComponent<PNBPlanesContainer>();
            var planeTab = TestEnv.Get<GameObject>(tabs, "_planeTabObj");
            var wingTab = TestEnv.Get<GameObject>(tabs, "_wingPlaneTabObj");

            // The right slot button switches to the wing-plane tab, fully visible at alpha 1, and
            // leaves the left plane UI off.
            Press(planes, "_rightPlaneTabBtn");
            TestEnv.Run(0.5f);
            Assert.False(tabs.CurTabIsPlane);
            Assert.True(wingTab.activeSelf);
            Assert.False(planeTab.activeSelf);
            Assert.False(Singleton<PNBWingPlaneManager>.Instance.IsDisplayLeftPlaneUi);
            Assert.Equal(1f, wingTab.GetComponent<CanvasGroup>().alpha, 3);

            // Pressed off the plane tab, the start button only switches back: no round starts and
            // vitality stays at 100.
            Press(home, "_EnterGameBtn");
            TestEnv.Run(0.5f);
            Assert.True(tabs.CurTabIsPlane);
            Assert.True(planeTab.activeSelf);
            Assert.False(wingTab.activeSelf);
            Assert.NotEqual(CNBGameStatus.Gaming, MonoSingleton<CNBGameController>.Instance.CurGameStatus);
            Assert.Equal(100, CNBDataMananger.Instance.Vitality);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J19/J20: the home queue opens the upgrade guide, then the offline bonus when the guide exits, then the daily reward when the bonus closes.</summary>
        [Fact]
        public void QueuedPopUpsOpenOneAfterAnother()
        {
            // 1000 coins are set before booting, and the offline time is set 1000 s back so there
            // is an offline bonus to collect.
            CNBDataMananger.Instance.Coin = 1000;
            PlayerPrefs.SetString(CNBOfflineDataManager.UNITY_CNB_OFFLINE_COIN_TIME, (TimeUtils.GetCurrentUTSeconds() - 1000).ToString());
            GuidePrefab();
            OfflineCoinPrefab();
            DailyRewardPrefab();
            // daily: true leaves the daily reward due, so the queue holds the guide, the offline
            // bonus and the reward in that order.
            Boot(daily: true);
            TestEnv.Run(0.5f);

            Assert.True(Singleton<CNBTopWindow>.Instance.CheckView("PNBUpgradeGuideView"));
            Assert.True(CNBDataMananger.Instance.HasShowUpgradeGuide);
            // Two seconds later the offline view still has not opened, because the guide is still
            // showing.
            TestEnv.Run(2f);
            Assert.False(Singleton<CNBTopWindow>.Instance.CheckView("CNBOfflineCoinView"));

            var shown = WindowManagerV2.GetView("PNBUpgradeGuideView", 5);
            // The guide's first button moves to step two after 0.6 s; the second button buys a
            // speed upgrade, bringing speed to level 2.
            Press(shown.GetComponent<PNBUpgradeGuideView>(), "_guideBtn1");
            TestEnv.Run(0.6f);
            Press(shown.GetComponent<PNBUpgradeGuideView>(), "_guideBtn2");
            TestEnv.Run(0.1f);
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.CurSpeedLevel);
            var coinView = WindowManagerV2.GetView("CNBOfflineCoinView", 5);
            Assert.NotNull(coinView);
            // Once the guide exits, the offline view is open and the daily reward view is not yet.
            Assert.Null(WindowManager.GetView("DailyReward/DALTALINDailyRewardView"));

            var coins = CNBDataMananger.Instance.Coin;
            // Closing the offline view pays its coins; within 3 s the daily reward view opens with
            // a close callback set, and the queue flag records that it was shown.
            Press(coinView.GetComponent<CNBOfflineCoinView>(), "backButton");
            RunUntil(() => WindowManager.GetView("DailyReward/DALTALINDailyRewardView") != null, 3f);
            Assert.True(CNBDataMananger.Instance.Coin > coins);
            Assert.False(Singleton<CNBTopWindow>.Instance.CheckView("CNBOfflineCoinView"));
            Assert.True(MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasShowDailyRewardInWindowQueue);
            Assert.NotNull(WindowManager.GetView("DailyReward/DALTALINDailyRewardView").GetComponent<DALTALINDailyRewardView>().OnCloseWindow);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J20: the upgrade guide opens with the home view once; the next home view does not open it again.</summary>
        [Fact]
        public void UpgradeGuideShowsOnceAndRecordsIt()
        {
            CNBDataMananger.Instance.Coin = 1000;
            GuidePrefab();
            Boot();
            TestEnv.Run(0.5f);
            Assert.True(Singleton<CNBTopWindow>.Instance.CheckView("PNBUpgradeGuideView"));
            Assert.True(CNBDataMananger.Instance.HasShowUpgradeGuide);

            // The guide and the home view are both closed, and after 0.1 s the home view is opened
            // again.
            Singleton<CNBTopWindow>.Instance.CloseView("PNBUpgradeGuideView");
            WindowManager.CloseView(HomeName);
            TestEnv.Run(0.1f);
            WindowManager.ShowView(HomeName, 10);
            TestEnv.Run(0.5f);
            // The second home view does not reopen the guide, since HasShowUpgradeGuide is already
            // set.
            Assert.False(Singleton<CNBTopWindow>.Instance.CheckView("PNBUpgradeGuideView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J20: the cannon guide closes itself and the home view and opens the upgrade view behind the transition.</summary>
        [Fact]
        public void CannonGuideSwapsHomeForTheUpgradeView()
        {
            Boot();
            // The cannon guide prefab is given its Mask, hand and button before the view component
            // is added; SetTarget runs before the button is pressed.
            var root = EngineLoop.CreatePrefab("Prefabs/View/CNBCannonGuideView");
            Node(root, "Mask", typeof(RoundRectGuidanceController));
            Node(root, "GuideHand");
            Node(root, "CannonStoreBG", typeof(Image), typeof(Button));
            root.AddComponent<CNBCannonGuideView>();
            var guide = Singleton<CNBTopWindow>.Instance.ShowView("CNBCannonGuideView").GetComponent<CNBCannonGuideView>();
            guide.SetTarget();
            TestEnv.Run(0.1f);

            // Pressing CannonStoreBG closes the guide and the home view, and 0.5 s later the
            // upgrade view is open.
            guide.transform.Find("CannonStoreBG").GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(0.5f);
            Assert.False(Singleton<CNBTopWindow>.Instance.CheckView("CNBCannonGuideView"));
            Assert.Null(WindowManager.GetView(HomeName));
            Assert.NotNull(WindowManager.GetView("CNBPlaneUpgradeView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J6: a coin upgrade takes the cost, raises the level and shows the next cost; short of coins it buys nothing and opens the coin store.</summary>
        [Fact]
        public void UpgradeRowBuysWithCoinsOnlyWhenAffordable()
        {
            var home = Boot();
            // The first upgrade row under the home view, including inactive ones, is the speed
            // row.
            var speed = home.GetComponentsInChildren<CNBMainBottomUpgradeItem>(true)[0];
            CNBDataMananger.Instance.Coin = 70;
            Assert.Equal("50", TestEnv.Get<Text>(speed, "coinCost").text);

            // 70 coins pay the 50 cost, leaving 20; speed reaches level 2, the next cost reads 100
            // and the plane arrow is hidden.
            TestEnv.Get<Button>(speed, "upgradeBtn").onClick.Invoke();
            Assert.Equal(20, CNBDataMananger.Instance.Coin);
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.CurSpeedLevel);
            Assert.Equal("100", TestEnv.Get<Text>(speed, "coinCost").text);
            Assert.False(TestEnv.Get<GameObject>(home.GetComponentInChildren<PNBPlanesContainer>(), "_planeArrowObj").activeSelf);

            // The diamond store prefab is only needed for the second press, which cannot be paid
            // for.
            var store = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBDiamondStoreView");
            Node(store, "BackBtn", typeof(Button));
            Node(store, "ViewContent");
            var scroll = Node(store, "ViewScroll", typeof(ContentSizeFitter), typeof(ScrollRect));
            store.AddComponent<CNBDiamondStoreView>().viewScroll = scroll.GetComponent<ScrollRect>();
            // With 20 coins against a cost of 100 nothing is bought; the store opens on layer 5
            // within 1 s and is set to move to its coin section.
            TestEnv.Get<Button>(speed, "upgradeBtn").onClick.Invoke();
            RunUntil(() => WindowManagerV2.GetView("StoreView/CNBDiamondStoreView", 5) != null, 1f);
            Assert.Equal(20, CNBDataMananger.Instance.Coin);
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.CurSpeedLevel);
            Assert.True(TestEnv.Get<bool>(WindowManagerV2.GetView("StoreView/CNBDiamondStoreView", 5).GetComponent<CNBDiamondStoreView>(), "ShouldMoveToCoinView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J6: the upgrade to the top level of the table leaves the row completed and its button off.</summary>
        [Fact]
        public void UpgradeRowAtTheTopLevelShowsCompleted()
        {
            // Speed starts at level 4, whose upgrade costs 400.
            MonoSingleton<CNBGameData>.Instance.CurSpeedLevel = 4;
            CNBDataMananger.Instance.Coin = 1000;
            var speed = Boot().GetComponentsInChildren<CNBMainBottomUpgradeItem>(true)[0];
            Assert.Equal("400", TestEnv.Get<Text>(speed, "coinCost").text);

            // Paying 400 from 1000 leaves 600 and reaches level 5, the table's top level, where
            // the cost text reads Completed and the button is no longer interactable.
            TestEnv.Get<Button>(speed, "upgradeBtn").onClick.Invoke();
            Assert.Equal(5, MonoSingleton<CNBGameData>.Instance.CurSpeedLevel);
            Assert.Equal(600, CNBDataMananger.Instance.Coin);
            Assert.Equal("Completed", TestEnv.Get<Text>(speed, "coinCost").text);
            Assert.False(TestEnv.Get<Button>(speed, "upgradeBtn").interactable);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J6: the free offer row upgrades after the video without coins, counts the day's free upgrade and goes back to coins.</summary>
        [Fact]
        public void FreeUpgradeByVideoRaisesTheLevelWithoutCoins()
        {
            // Level 2 and one game played today make the speed row show its free video offer.
            MonoSingleton<CNBGameData>.Instance.GameLevel = 2;
            CNBDataMananger.Instance.CurDayPlayGames = 1;
            var home = Boot();
            var speed = home.GetComponentsInChildren<CNBMainBottomUpgradeItem>(true)[0];
            Assert.True(TestEnv.Get<GameObject>(speed, "videoView").activeSelf);

            // The press raises speed to level 2 with no coins spent, counts one free upgrade under
            // "nature" and hides the offer.
            TestEnv.Get<Button>(speed, "upgradeBtn").onClick.Invoke();
            TestEnv.Run(0.5f);
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.CurSpeedLevel);
            Assert.Equal(0, CNBDataMananger.Instance.Coin);
            Assert.Equal(1, CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes("nature"));
            Assert.False(TestEnv.Get<GameObject>(speed, "videoView").activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J6: with only the last offered types open (speed level 1, or power level 1 after both triggers), the speed row has no free offer.</summary>
        [Theory]
        [InlineData(1, "")]
        [InlineData(2, "fire_power")]
        public void FreeUpgradeOfferIsSkippedWhenOnlyTheLastTypesAreOpen(int speedLevel, string lastByCoins)
        {
            MonoSingleton<CNBGameData>.Instance.GameLevel = 2;
            MonoSingleton<CNBGameData>.Instance.CurSpeedLevel = speedLevel;
            CNBDataMananger.Instance.CurDayPlayGames = 1;
            // The last type offered under "nature" is fire_speed; the second key holds the case's
            // last type (empty or fire_power).
            CNBDataMananger.Instance.SetFreeUpgradeAppearLastType("nature", "fire_speed");
            CNBDataMananger.Instance.SetFreeUpgradeAppearLastType("after_upgrade_use_coins_several_times", lastByCoins);
            // In both cases the speed row ends up without the video offer.
            var speed = Boot().GetComponentsInChildren<CNBMainBottomUpgradeItem>(true)[0];
            Assert.False(TestEnv.Get<GameObject>(speed, "videoView").activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J7: a locked plane only shows its unlock level; an unlocked one fills the slot, and its power and special rows upgrade with coins.</summary>
        [Fact]
        public void WingPlaneIsChosenAndUpgradedWithCoins()
        {
            // Level 6 and 1000 coins give a plane that can be chosen and upgrades that can be paid
            // for.
            MonoSingleton<CNBGameData>.Instance.GameLevel = 6;
            CNBDataMananger.Instance.Coin = 1000;
            var home = Boot();
            var planes = home.GetComponentInChildren<PNBPlanesContainer>(true);
            var tab = home.GetComponentInChildren<PNBWingPlaneUpgradeTab>(true);
            var manager = Singleton<PNBWingPlaneManager>.Instance;
            Press(planes, "_leftPlaneTabBtn");
            TestEnv.Run(0.1f);

            var items = home.GetComponentsInChildren<PNBWingPlaneItem>(true);
            // The tab lists seven planes; the second one is locked and only shows its unlock
            // level, 21, leaving the left slot empty (id 0).
            Assert.Equal(7, items.Length);
            Press(items[1], "_itemFrameImg");
            Assert.Equal("Unlock at level <color=#00f2ff>21</color>", TestEnv.Get<Text>(tab, "_tipText").text);
            Assert.Equal(0, manager.LeftWingPlaneId);
            // The first plane fills the left slot as id 1, becomes the plane under upgrade and
            // shows its upgrade rows.
            Press(items[0], "_itemFrameImg");
            TestEnv.Run(0.1f);
            Assert.Equal(1, manager.LeftWingPlaneId);
            Assert.Equal(1, manager.GetCurUpgradeWingPlaneId());
            Assert.True(TestEnv.Get<GameObject>(tab, "_wingPlaneUpgradeItemContent").activeSelf);

            var power = TestEnv.Get<PNBWingPlaneUpgradeItem>(tab, "_wingPlanePowerUpgradeItem");
            var special = TestEnv.Get<PNBWingPlaneUpgradeItem>(tab, "_wingPlaneSpecialUpgradeItem");
            Assert.Equal("100", TestEnv.Get<Text>(power, "_priceText").text);
            // The power upgrade costs 100, leaving 900 and raising power to level 2, with 200 as
            // the next price; the special upgrade then costs another 100, leaving 800, and shows
            // 1.5.
            Press(power, "_upgradeBtn");
            Assert.Equal(2, manager.GetPowerLevel(1));
            Assert.Equal(900, CNBDataMananger.Instance.Coin);
            Assert.Equal("200", TestEnv.Get<Text>(power, "_priceText").text);
            Press(special, "_upgradeBtn");
            Assert.Equal(2, manager.GetSpecialPropertyLevel(1));
            Assert.Equal(800, CNBDataMananger.Instance.Coin);
            Assert.Equal("1.5", TestEnv.Get<Text>(special, "_propertyText").text);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>The start (CNBGameSetUp, then the main scene) with the home view built as its prefab holds it.</summary>
        private static PNBHomeView Boot(bool daily = false)
        {
            // Every prefab the start and the home view need must exist before CNBGameSetUp runs.
            TestEnv.Atlases();
            HomePrefab();
            var tip = EngineLoop.CreatePrefab("Prefabs/View/CNBGameTipView");
            Bind(tip.AddComponent<CNBGameTipView>(), "_tip", tip);
            var effect = EngineLoop.CreatePrefab("Prefabs/Particle/upgradeEffect");
            effect.AddComponent<ParticleSystem>();
            // The upgrade effect prefab is handed to a TrashMan recycle bin so it can be spawned
            // from the pool.
            new GameObject("TrashMan").AddComponent<TrashMan>().recycleBinCollection.Add(new TrashManRecycleBin { prefab = effect });
            // Unless daily is set, the reward is marked as already shown in the queue and does not
            // pop up over the home view.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasShowDailyRewardInWindowQueue = !daily;
            new GameObject("CNBGameSetUp").AddComponent<CNBGameSetUp>();
            // Set-up gets 0.5 s before the main scene loads, and the scene 0.05 s before the home
            // view is read.
            TestEnv.Run(0.5f);
            SceneManager.LoadScene("CNB_Main");
            TestEnv.Run(0.05f);
            return WindowManager.GetView(HomeName).GetComponent<PNBHomeView>();
        }

        /// <summary>
        /// Builds the home view prefab and the upgrade row prefab it fills, binding each serialized
        /// field to a new child named after it.
        /// </summary>
        private static void HomePrefab()
        {
            var root = EngineLoop.CreatePrefab("Prefabs/View/" + HomeName);
            var home = root.AddComponent<PNBHomeView>();
            Bind(home, "_EnterGameBtn", root, typeof(Image));
            var tabs = Bind(home, "_tabView", root).GetComponent<PNBHomeTabView>();
            // The plane tab carries a CanvasGroup and holds the upgrade container with its
            // ItemContent child.
            var planeTab = Bind(tabs, "_planeTabObj", tabs.gameObject, typeof(CanvasGroup));
            var upgrade = Node(planeTab, "Upgrade");
            Node(upgrade, "ItemContent");
            upgrade.AddComponent<CNBPlaneUpgradeContainer>();
            var wingTab = Bind(tabs, "_wingPlaneTabObj", tabs.gameObject, typeof(CanvasGroup));
            // The wing tab starts inactive, so the home view opens on the plane tab.
            wingTab.SetActive(false);
            WingTab(wingTab.AddComponent<PNBWingPlaneUpgradeTab>());

            var planes = Bind(home, "_planesContainerTra", root, typeof(CanvasGroup)).AddComponent<PNBPlanesContainer>();
            foreach (var f in new[] { "_planeTabBtn", "_leftPlaneTabBtn", "_rightPlaneTabBtn" })
            {
                // With parent null, the slot buttons become children of the planes container
                // itself.
                Bind(planes, f, null, typeof(Image));
            }
            var arrow = Bind(planes, "_planeArrowObj");
            // The arrow animation's _arrowTra is bound to a child of the arrow object.
            Bind(arrow.AddComponent<PNBUpgradeArrowAnimation>(), "_arrowTra", arrow);
            Bind(planes, "_leftPlaneArrowObj");
            Bind(planes, "_rightPlaneArrowObj");
            Bind(planes, "_leftPlaneAni");
            Bind(planes, "_rightPlaneAni");
            // The tab view already exists, so the container's reference to it is set directly.
            TestEnv.Set(planes, "_homeTabView", tabs);

            var top = Node(root, "Top").AddComponent<CNBMainTopContainer>();
            Bind(top, "settingBtn");
            var vit = Node(root, "VIT").AddComponent<CNBHomeVITView>();
            Bind(vit, "VITNum");
            Bind(vit, "VITUI", null, typeof(Button));
            Bind(vit, "addImg");
            var offline = Node(root, "Offline").AddComponent<PNBOfflineWidget>();
            foreach (var f in new[] { "_progressImg", "_countDownImg", "_timeText", "_rewardText", "_getRewardBtn" })
            {
                Bind(offline, f);
            }
            var holder = Node(root, "EnterGameHolder");
            Node(holder, "Hand");
            Node(holder, "Tip", typeof(Text));
            holder.AddComponent<CNBHomeEnterGameHolder>();
            Node(root, "GunCarriageHolder").AddComponent<CNBGunCarriageHolder>();
            // The EnterBtn child is created first and the widget is then added to its parent, so
            // it finds its button on its own object.
            Node(Node(root, "DailyTasks"), "EnterBtn", typeof(Button)).transform.parent.gameObject.AddComponent<CNBDailyTasksWidget>();
            Node(Node(root, "DailyReward"), "EnterBtn", typeof(Button)).transform.parent.gameObject.AddComponent<DALTALINDailyRewardWidget>();

            // Upgrade row prefab: the coin cost and icon sit under CoinView, and VideoView sits
            // beside it under UpgradeBg.
            var row = EngineLoop.CreatePrefab("Prefabs/View/HomeView/CNBMainBottomUpgradeItem");
            var container = Node(row, "ItemContainer");
            var bg = Node(container, "UpgradeBg", typeof(Image), typeof(Button));
            Node(bg, "TypeIcon", typeof(Image));
            Node(bg, "CurPropertyValue", typeof(Text));
            Node(bg, "Title", typeof(Text));
            var coinView = Node(bg, "CoinView");
            Node(coinView, "CoinCost", typeof(Text));
            Node(coinView, "CoinIcon", typeof(Image));
            Node(bg, "VideoView");
            row.AddComponent<CNBMainBottomUpgradeItem>();
        }

        /// <summary>
        /// Builds the wing-plane item prefab and the tab's fields, both upgrade rows and the tip.
        /// </summary>
        private static void WingTab(PNBWingPlaneUpgradeTab tab)
        {
            var item = EngineLoop.CreatePrefab("Prefabs/View/HomeView/WingPlane/PNBWingPlaneItem").AddComponent<PNBWingPlaneItem>();
            Bind(item, "_itemFrameImg", null, typeof(Button));
            Bind(item, "_itemIconImg");

            Bind(tab, "_wingPlaneItemContent");
            Bind(tab, "_wingPlaneScrollRect");
            var content = Bind(tab, "_wingPlaneUpgradeItemContent");
            foreach (var f in new[] { "_wingPlaneSpecialUpgradeItem", "_wingPlanePowerUpgradeItem" })
            {
                // Both upgrade rows sit under the upgrade content object and get the same five
                // fields and an upgrade button with an Image.
                var row = Bind(tab, f, content).GetComponent<PNBWingPlaneUpgradeItem>();
                foreach (var g in new[] { "_itemTitleText", "_propertyIcon", "_coinIcon", "_propertyText", "_priceText" })
                {
                    Bind(row, g);
                }
                Bind(row, "_upgradeBtn", null, typeof(Image));
            }
            // The tip starts hidden, with its text as a child.
            var tip = Bind(tab, "_tipObj", null, typeof(CanvasGroup));
            tip.SetActive(false);
            Bind(tab, "_tipText", tip);
        }

        /// <summary>
        /// Builds the upgrade guide prefab: step one visible and step two hidden, each with its
        /// mask, button and oval.
        /// </summary>
        private static void GuidePrefab()
        {
            var root = EngineLoop.CreatePrefab("Prefabs/View/PNBUpgradeGuideView");
            var guide = root.AddComponent<PNBUpgradeGuideView>();
            Bind(guide, "_step1");
            Bind(guide, "_step2").SetActive(false);
            foreach (var f in new[] { "_mask1", "_mask2", "_guideBtn1", "_guideBtn2" })
            {
                Bind(guide, f, null, typeof(Image));
            }
            Bind(guide, "_oval1", null, typeof(Image));
            Bind(guide, "_oval2", null, typeof(Image));
        }

        /// <summary>
        /// Builds the offline coin view prefab with an Image on its root and every field bound.
        /// </summary>
        private static void OfflineCoinPrefab()
        {
            var root = EngineLoop.CreatePrefab("Prefabs/View/CNBOfflineCoinView");
            root.AddComponent<Image>();
            var view = root.AddComponent<CNBOfflineCoinView>();
            Bind(view, "diamondBtn", null, typeof(Image));
            foreach (var f in new[] { "container", "getDouble", "backButton", "offlineCoins", "videoIcon", "coinTarget", "videoBtnContainer", "multiple", "multipleCoins" })
            {
                Bind(view, f);
            }
            Bind(view, "diamondNum", null, typeof(Outline));
            Bind(view, "diamondDes", null, typeof(Outline));
        }

        /// <summary>
        /// Builds the daily reward view prefab with its named children directly under the root.
        /// </summary>
        private static void DailyRewardPrefab()
        {
            var root = EngineLoop.CreatePrefab("Prefabs/View/DailyReward/DALTALINDailyRewardView");
            Node(root, "Content");
            Node(root, "ClickBtn", typeof(Button));
            Node(root, "DoubleBtn", typeof(Button));
            Node(root, "BtnFlashAnimation", typeof(CNBBtnFlashAnimation));
            Node(root, "BtnFlashAnimation2", typeof(CNBBtnFlashAnimation));
            Node(root, "ClickDes", typeof(Text));
            Node(root, "VideoDes", typeof(Text));
            Node(root, "curRewardCount", typeof(Text));
            Node(root, "curRewardIcon", typeof(Image));
            Node(root, "VideoBtnTag");
            root.AddComponent<DALTALINDailyRewardView>();
        }

        /// <summary>A child of a prefab (or view), parented before its components are added, as a prefab holds it.</summary>
        private static GameObject Node(GameObject parent, string name, params Type[] components)
        {
            // SetParent with false keeps the new object's local position, rotation and scale as
            // they are.
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (var c in components)
            {
                go.AddComponent(c);
            }
            return go;
        }

        /// <summary>A child named after the serialized field, carrying the field's type, bound to the field.</summary>
        private static GameObject Bind(Component owner, string field, GameObject parent = null, params Type[] extra)
        {
            // The child's content follows the field's declared type: the GameObject itself, its
            // Transform, or a component of that type.
            var type = FieldType(owner.GetType(), field);
            var go = Node(parent ?? owner.gameObject, field, extra);
            object value = go;
            if (type == typeof(Transform))
            {
                value = go.transform;
            }
            else if (type != typeof(GameObject))
            {
                // GetComponent comes first, so a component already added through extra is reused
                // rather than added a second time.
                value = go.GetComponent(type) ?? go.AddComponent(type);
            }
            TestEnv.Set(owner, field, value);
            return go;
        }

        /// <summary>
        /// Returns the declared type of an instance field, public or not, searching the type and
        /// then its base types.
        /// </summary>
        private static Type FieldType(Type type, string field)
        {
            // Each type in the chain is asked in turn, because GetField does not return private
            // fields declared on a base type.
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    return f.FieldType;
                }
            }
            // Throws with the field name when no type in the chain declares it.
            throw new ArgumentException(field);
        }

        private static void Press(Component owner, string field)
        {
            // The field may hold any component; the Button is taken from that component's object.
            TestEnv.Get<Component>(owner, field).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// Ticks in steps of 1/60 s until done holds or the time runs out, so 3 s allows at most
        /// 180 ticks; it then asserts that done holds.
        /// </summary>
        private static void RunUntil(Func<bool> done, float seconds)
        {
            for (var t = 0f; t < seconds && !done(); t += 1f / 60f)
            {
                EngineLoop.Tick(1f / 60f);
            }
            Assert.True(done());
        }
    }
}
