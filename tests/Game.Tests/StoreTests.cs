/*
 * Exercises the store, energy store, offline earnings, settings, rate-us and debug panel screens.
 * Each test calls SetUp to run the CNBGameSetUp steps those screens read. It then builds the
 * prefabs the screen opens with EngineLoop.CreatePrefab and TestEnv helpers, presses buttons and
 * advances time. Finally it checks CNBDataMananger's currencies, the shown text and which view
 * WindowManagerV2 holds. Helpers find children by path, wire serialized fields by name to
 * same-named children, and shift saved PlayerPrefs times back to simulate time away. The offline
 * and energy tests drive CNBOfflineDataManager through the OnApplicationPause message.
 */
using System.Collections.Generic;
using System.Linq;
using CNBData;
using CNBGame;
using CNBUtil;
using CNBWindow;
using FennoTro;
using GiftClient;
using GiftCore.Iap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 10: store and currencies, energy, offline earnings, settings and rate us, debug panel.</summary>
    public class StoreTests : GameTest
    {
        /// <summary>
        /// PlayerPrefs keys holding the saved UTC-seconds times that CNBOfflineDataManager reads
        /// for coins and for energy.
        /// </summary>
        private const string CoinTime = CNBOfflineDataManager.UNITY_CNB_OFFLINE_COIN_TIME;
        private const string VitTime = CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME;

        private static CNBDataMananger Data => CNBDataMananger.Instance;

        /// <summary>
        /// Creates a child of the given type under the given name and returns that component, so
        /// the same name later works as a Find path.
        /// </summary>
        private static T Comp<T>(GameObject parent, string name) where T : Component => TestEnv.Child(parent, name, typeof(T)).GetComponent<T>();

        /// <summary>
        /// Path-based helpers; Find returns null for a missing path, so a wrong path fails with a
        /// null reference rather than an assertion.
        /// </summary>
        private static Button Btn(Component c, string path) => c.transform.Find(path).GetComponent<Button>();

        private static void Press(Component c, string path) => Btn(c, path).onClick.Invoke();

        private static string Txt(Component c, string path) => c.transform.Find(path).GetComponent<Text>().text;

        private static bool Shown(Component c, string path) => c.transform.Find(path).gameObject.activeSelf;

        /// <summary>
        /// Null-conditional, so a closed or never-opened view gives null, which the tests use to
        /// check that a window closed.
        /// </summary>
        private static Transform TopView(string name) => WindowManagerV2.GetView(name, 5)?.transform;

        /// <summary>Serialized Button fields, each on a child named after the field.</summary>
        private static void Buttons(Component owner, params string[] fields)
        {
            // Each field name also names its child, so Press(owner, field) later reaches the same
            // button.
            foreach (var field in fields)
            {
                TestEnv.Set(owner, field, Comp<Button>(owner.gameObject, field));
            }
        }

        /// <summary>
        /// Same wiring as Buttons, for Text fields.
        /// </summary>
        private static void Texts(Component owner, params string[] fields)
        {
            foreach (var field in fields)
            {
                TestEnv.Set(owner, field, Comp<Text>(owner.gameObject, field));
            }
        }

        /// <summary>The set-up steps of CNBGameSetUp that these screens read.</summary>
        private static void SetUp()
        {
            // The remote config loads first; the tests edit RemoteConfig only after SetUp returns.
            GiftConfigCache.Instance.LoadRemoteConfig();
            TestEnv.Atlases();
            CNBGameDataSetting.Init();
            Data.Init();
            CNBGlobalFunctionSwitchManager.Instance.Init();
            CNBUpgradeManager.Instance.Init();
            CNBIapStoreManager.Instance.InitIAP();
            CNBSpriteLoadHelper.Init();
            CNBTopWindow.Instance.CreateWindow();
        }

        /// <summary>A user package (CNBHomeUserPackage or CNBUserPackage) holding the coin and diamond counters.</summary>
        private static T Package<T>() where T : Component
        {
            // The root stays inactive while the coin and diamond views are wired, so the package
            // component added below wakes only on SetActive(true), with its children ready.
            var root = new GameObject("Package");
            root.SetActive(false);
            var coin = TestEnv.Child(root, "CNBCoinView", typeof(CNBAnimation.CNBInOutAnim)).AddComponent<CNBCoinView>();
            TestEnv.Set(coin, "coinNum", Comp<Text>(coin.gameObject, "CoinNum"));
            coin.coinUI = Comp<Button>(coin.gameObject, "CoinUI").transform;
            TestEnv.Set(coin, "addImg", Comp<Image>(coin.gameObject, "AddImg"));
            coin.Icon = Comp<Image>(coin.gameObject, "Icon");
            var diamond = TestEnv.Child(root, "CNBDiamondView", typeof(CNBAnimation.CNBInOutAnim)).AddComponent<CNBDiamondView>();
            TestEnv.Set(diamond, "diamondNum", Comp<Text>(diamond.gameObject, "DiamondNum"));
            diamond.addDiamond = Comp<Button>(diamond.gameObject, "AddDiamond");
            TestEnv.Set(diamond, "addImg", Comp<Image>(diamond.gameObject, "AddImg"));
            diamond.Icon = Comp<Image>(diamond.gameObject, "Icon");
            var package = root.AddComponent<T>();
            // Only the home package gets its view references assigned; CNBUserPackage gets none
            // here.
            if (package is CNBHomeUserPackage home)
            {
                home._coinView = coin;
                home._diamondView = diamond;
            }
            root.SetActive(true);
            return package;
        }

        /// <summary>
        /// Registers the four store prefabs under StoreView: the store view with its scroll and
        /// content, a section title, a row scroll and a store item with its texts, images, buttons
        /// and particle child.
        /// </summary>
        private static void StorePrefabs()
        {
            var view = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBDiamondStoreView");
            Comp<Button>(view, "BackBtn");
            var scroll = Comp<ScrollRect>(view, "ViewScroll");
            scroll.gameObject.AddComponent<ContentSizeFitter>();
            TestEnv.Child(scroll.gameObject, "ViewContent");
            view.AddComponent<CNBDiamondStoreView>().viewScroll = scroll;
            var title = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBIAPTitleContainer");
            Comp<Text>(title, "TitleDesc");
            title.AddComponent<CNBIAPTitleContainer>();
            var row = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBIAPItemScroll");
            TestEnv.Child(row, "Content");
            row.AddComponent<CNBIAPItemScroll>();
            var item = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBDiamondStoreItem");
            foreach (var name in new[] { "price", "DiamondNum", "freeText", "BonusDescription", "TagDescription" })
            {
                Comp<Text>(item, name);
            }
            foreach (var name in new[] { "Icon", "Tag", "DiamondIcon" })
            {
                Comp<Image>(item, name);
            }
            Comp<Button>(item, "BuyBtn");
            Comp<Button>(item, "BackGround");
            TestEnv.Child(item, "loading");
            TestEnv.Child(item, "Diamond");
            Comp<ParticleSystem>(item, "star");
            item.AddComponent<CNBDiamondStoreItem>();
        }

        /// <summary>A CNBWindowBase view prefab: a mask Image on the root and its container.</summary>
        private static T WindowPrefab<T>(string path, string container = "Container") where T : CNBWindowBase
        {
            // The root's Image serves as the window's mask; the container child is set by name,
            // defaulting to "Container".
            var view = EngineLoop.CreatePrefab("Prefabs/View/" + path);
            view.AddComponent<Image>();
            var window = view.AddComponent<T>();
            TestEnv.Set(window, "container", TestEnv.Child(view, container).transform);
            return window;
        }

        /// <summary>Sets a saved UTC-seconds time back, as if the player had been away that long.</summary>
        private static void Away(string key, int seconds) => PlayerPrefs.SetString(key, (TimeUtils.GetCurrentUTSeconds() - seconds).ToString());

        /// <summary>
        /// Sends the message the engine sends when the app goes to the background (true) or comes
        /// back (false). Tests shift the saved time between the two calls so the resume sees that
        /// time away.
        /// </summary>
        private static void Pause(bool paused) => CNBOfflineDataManager.Instance.SendMessage("OnApplicationPause", paused);

        /// <summary>The home screen's offline earnings widget and the CNBOfflineCoinView prefab it opens.</summary>
        private static PNBOfflineWidget OfflineWidget()
        {
            var prefab = WindowPrefab<CNBOfflineCoinView>("CNBOfflineCoinView");
            Buttons(prefab, "diamondBtn", "getDouble", "backButton");
            // The diamond button gets an Image as well as its Button, and the two diamond texts
            // get Outline components alongside their Text.
            prefab.transform.Find("diamondBtn").gameObject.AddComponent<Image>();
            Texts(prefab, "offlineCoins", "diamondNum", "diamondDes", "multiple", "multipleCoins");
            prefab.transform.Find("diamondNum").gameObject.AddComponent<Outline>();
            prefab.transform.Find("diamondDes").gameObject.AddComponent<Outline>();
            TestEnv.Set(prefab, "videoIcon", TestEnv.Child(prefab.gameObject, "VideoIcon"));
            TestEnv.Set(prefab, "coinTarget", TestEnv.Child(prefab.gameObject, "CoinTarget").transform);
            TestEnv.Set(prefab, "videoBtnContainer", TestEnv.Child(prefab.gameObject, "VideoBtnContainer").transform);
            var root = new GameObject("PNBOfflineWidget");
            // Inactive until every field is wired, so the widget starts up with them set.
            root.SetActive(false);
            var widget = root.AddComponent<PNBOfflineWidget>();
            TestEnv.Set(widget, "_progressImg", Comp<Image>(root, "_progressImg"));
            TestEnv.Set(widget, "_countDownImg", Comp<Image>(root, "_countDownImg"));
            Texts(widget, "_timeText", "_rewardText");
            Buttons(widget, "_getRewardBtn");
            root.SetActive(true);
            return widget;
        }

        /// <summary>CNBLevelUpResultView as its prefab holds it, with the rate-us window (a CNBRateUsView) inactive inside.</summary>
        private static CNBLevelUpResultView LevelUpView()
        {
            // The CanvasGroup is added at creation, before the view component.
            var root = new GameObject("CNBLevelUpResultView", typeof(CanvasGroup));
            root.SetActive(false);
            var view = root.AddComponent<CNBLevelUpResultView>();
            Buttons(view, "normalBtn", "doubleBtn");
            Texts(view, "curScore", "bestScore", "curLevel", "baseCoins", "multiple", "multipleCoins", "RateUsReward");
            TestEnv.Child(root.transform.Find("bestScore").gameObject, "Icon");
            TestEnv.Set(view, "mask", Comp<Image>(root, "mask"));
            foreach (var field in new[] { "bonusContainer", "_rewardBtns", "_tipTextObj" })
            {
                TestEnv.Set(view, field, TestEnv.Child(root, field));
            }
            TestEnv.Set(view, "videoBtnContainer", TestEnv.Child(root, "videoBtnContainer").transform);
            TestEnv.Set(view, "coinContainer", TestEnv.Child(root, "coinContainer").transform);
            var bottom = TestEnv.Child(root, "_bottomObj").AddComponent<PNBResultBottom>();
            Buttons(bottom, "_goToMain", "_goToUpgrade", "_goToPlay");
            Texts(bottom, "_playDes");
            TestEnv.Set(view, "_bottomObj", bottom.gameObject);
            TestEnv.Set(view, "RateUsActionBtn", TestEnv.Child(root, "RateUsActionBtn", typeof(Button)));
            // The rate-us window starts inactive; the rate-us tests check whether the level-up
            // view turns it on.
            var rateUs = TestEnv.Child(root, "RateUs", typeof(Image));
            rateUs.SetActive(false);
            var rate = rateUs.AddComponent<CNBRateUsView>();
            TestEnv.Set(rate, "container", TestEnv.Child(rateUs, "Container").transform);
            Buttons(rate, "close");
            TestEnv.Set(view, "RateUs", rateUs);
            return view;
        }

        private static void LikeBonus(bool enable, int level)
        {
            // Replaces the like-bonus config outright; the reward is always 150, which the rate-us
            // tests expect as text and as coins.
            GiftConfigCache.Instance.RemoteConfig.bonus_config.like_bonus = new GiftLikeBonusConfig { enable = enable, effect_requirement = new GiftBonusRequirement { level = level }, reward = 150 };
        }

        /// <summary>The EventSystem's click on an object with a CustomEventListener.</summary>
        private static void Click(Component parent, string path)
        {
            // Calls OnPointerClick directly with a null EventSystem, skipping raycasts, for
            // objects that react through CustomEventListener instead of a Button.
            CustomEventListener.Get(parent.transform.Find(path).gameObject).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }

        /// <summary>J11: the diamond counter opens the store listing the IAP config; an unpaid buy changes nothing, a granted one pays and uploads the tier; the coin counter opens it at the coins.</summary>
        [Fact]
        public void StoreListsTheConfigAndPaysOnlyAGrantedPurchase()
        {
            SetUp();
            StorePrefabs();
            var package = Package<CNBHomeUserPackage>();
            // One tick lets the package's views start before the press.
            EngineLoop.Tick(0.02f);

            package._diamondView.addDiamond.onClick.Invoke();
            TestEnv.Run(0.5f);
            var store = TopView("StoreView/CNBDiamondStoreView");
            var content = store.Find("ViewScroll/ViewContent");
            // Two sections, diamonds first and then coins.
            Assert.Equal(new[] { "DIAMONDS", "COINS" }, content.GetComponentsInChildren<CNBIAPTitleContainer>(true).Select(t => Txt(t, "TitleDesc")));
            var items = content.GetComponentsInChildren<CNBDiamondStoreItem>(true);
            // Eight items, four per section, in config order.
            Assert.Equal(new[] { "$ 0.99", "$ 4.99", "$ 9.99", "$ 19.99", "$ 0.99", "$ 4.99", "$ 9.99", "$ 19.99" }, items.Select(i => Txt(i, "price")));
            // Counts use thousands separators, and the largest is shown abbreviated.
            Assert.Equal(new[] { "50", "300", "650", "1,400", "5,000", "30,000", "65,000", "140K" }, items.Select(i => Txt(i, "DiamondNum")));
            // In a ScrollRect, 1 is the top, so the diamond counter opens the store at the
            // diamonds; the coin counter later opens it at 0, the bottom, where the coins are.
            Assert.Equal(1f, store.GetComponent<CNBDiamondStoreView>().viewScroll.verticalNormalizedPosition);

            // Without a grant the purchase pays nothing and uploads nothing.
            Press(items[1], "BuyBtn");
            TestEnv.Run(0.1f);
            Assert.Equal(0, Data.Diamond);
            Assert.Null(Client.UploadedUserData);

            // Lets the following purchase be granted.
            PurchaseManager.TestGrantNextPurchase = true;
            Press(items[1], "BuyBtn");
            TestEnv.Run(0.1f);
            // items[1] is the $4.99 pack of 300 diamonds, so the balance goes from 0 to 300 and
            // the counter text follows.
            Assert.Equal(300, Data.Diamond);
            Assert.Equal("300", Txt(package._diamondView, "DiamondNum"));
            // A first buy at $4.99 sets the tier to 2, as a first buy at $9.99 does in the next
            // test, and the tier is sent in the uploaded user data.
            Assert.Equal(2, Assert.IsType<LoadUserUIParamDataConfig>(Client.UploadedUserData).store_ui_param_index);

            Press(store, "BackBtn");
            TestEnv.Run(0.5f);
            Assert.Null(TopView("StoreView/CNBDiamondStoreView"));
            package._coinView.coinUI.GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(0.5f);
            Assert.Equal(0f, TopView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>().viewScroll.verticalNormalizedPosition);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J11 rules: a row follows the UI params (unknown skus skipped, tags shown); the tier goes to 2/3/4 by the first price, then up one per buy of at least the fourth pack (local UI params when the served IAP list has none); after day 3 it starts at 1.</summary>
        [Fact]
        public void StoreRowsFollowTheUiParamsAndTheTierFollowsThePrice()
        {
            SetUp();
            var config = GiftConfigCache.Instance.RemoteConfig;
            // Only two skus are on sale, so any UI row naming another sku has nothing to show.
            config.iap_config = new GiftIAPConfig { iap_list = new List<GiftIAPInfo>
            {
                new GiftIAPInfo { sku = "store_diamonds_pack_1.99", product_id = "d1", price = 1.99, reward_count = 80 },
                new GiftIAPInfo { sku = "store_diamonds_pack_2.99", product_id = "d2", price = 2.99, reward_count = 130 },
            } };
            // The row order decides the display order: 2.99 first, then 1.99. The 5.99 entry has
            // no IAP info and is skipped. The "hot_BEST" tag shows as "BEST", and an empty tag
            // hides the Tag object.
            var row = new List<GiftStoreIapUIParams>
            {
                new GiftStoreIapUIParams { sku = "store_diamonds_pack_2.99", tag = "hot_BEST" },
                new GiftStoreIapUIParams { sku = "store_diamonds_pack_5.99", tag = "" },
                new GiftStoreIapUIParams { sku = "store_diamonds_pack_1.99", tag = "" },
            };
            config.ui_params_config = new GiftUIParamsConfig { store_iap_list_diamond = new List<List<GiftStoreIapUIParams>> { row } };
            StorePrefabs();
            // The scroll is built straight from the registered prefab, without opening the store.
            var scroll = Object.Instantiate(AssetUtils.GetView("StoreView/CNBIAPItemScroll")).GetComponent<CNBIAPItemScroll>();
            scroll.CreatScroll(CNBIapStoreManager.StoreType.Diamond, AssetUtils.GetView("StoreView/CNBDiamondStoreItem"));
            var items = scroll.GetComponentsInChildren<CNBDiamondStoreItem>(true);
            Assert.Equal(new[] { "$ 2.99", "$ 1.99" }, items.Select(i => Txt(i, "price")));
            Assert.Equal("BEST", Txt(items[0], "TagDescription"));
            Assert.True(Shown(items[0], "Tag"));
            Assert.False(Shown(items[1], "Tag"));

            // Reloading restores the loaded ui_params_config while keeping the two-entry IAP list
            // set above, so the tier steps below use those params.
            GiftConfigCache.Instance.LoadRemoteConfig();
            GiftConfigCache.Instance.RemoteConfig.iap_config = config.iap_config;
            var store = CNBIapStoreManager.Instance;
            // From 0, the first price sets the tier: 9.99 gives 2, 19.99 gives 3 and 39.99 gives
            // 4.
            foreach (var step in new[] { (9.99, 2), (19.99, 3), (39.99, 4) })
            {
                store.StoreUIParamIndex = 0;
                store.SetNextStoreUIParam(step.Item1);
                Assert.Equal(step.Item2, store.StoreUIParamIndex);
            }
            store.StoreUIParamIndex = 2;
            // From 2, the tier changes only for a pack of at least the fourth price. 9.99 stays at
            // 2, each 19.99 raises it by one (3, then 4), and 99.99 stays at 4, the top.
            foreach (var step in new[] { (9.99, 2), (19.99, 3), (19.99, 4), (99.99, 4) })
            {
                store.SetNextStoreUIParam(step.Item1);
                Assert.Equal(step.Item2, store.StoreUIParamIndex);
            }
            store.StoreUIParamIndex = 0;
            // Past day 3, building the coin store's order resets a tier of 0 to 1.
            Data.GameDay = 4;
            store.GetStoreItemOrder(CNBIapStoreManager.StoreType.Coin);
            Assert.Equal(1, store.StoreUIParamIndex);
        }

        /// <summary>J10: the energy button opens the energy store; a buy spends the configured diamonds for energy; too few diamonds change nothing and open the diamond store.</summary>
        [Fact]
        public void EnergyStoreSpendsTheConfiguredPrice()
        {
            SetUp();
            // Small pack costs 25 diamonds, big pack 60.
            GiftConfigCache.Instance.RemoteConfig.misc_config.energy_store_config = new GiftMiscConfig.EnergyStoreConfig { small_energy_price = 25, big_energy_price = 60 };
            var prefab = WindowPrefab<PNBEnergyStoreView>("PNBEnergyStoreView");
            Buttons(prefab, "_bakcBtn", "_buySmallBtn", "_buyBigBtn");
            Texts(prefab, "_smallBtnPrice", "_bigBtnPrice");
            var vit = new GameObject("CNBHomeVITView").AddComponent<CNBHomeVITView>();
            Texts(vit, "VITNum");
            vit.VITUI = Comp<Button>(vit.gameObject, "VITUI").transform;
            TestEnv.Set(vit, "addImg", Comp<Image>(vit.gameObject, "AddImg"));
            // 30 diamonds cover the small pack but not the big one.
            Data.Diamond = 30;
            Data.Vitality = 10;
            EngineLoop.Tick(0.02f);

            Press(vit, "VITUI");
            TestEnv.Run(0.5f);
            var view = TopView("PNBEnergyStoreView");
            Assert.Equal("25", Txt(view, "_smallBtnPrice"));
            Assert.Equal("60", Txt(view, "_bigBtnPrice"));

            // 60 exceeds 30, so nothing is spent or gained, and the diamond store opens on top
            // instead.
            Press(view, "_buyBigBtn");
            TestEnv.Run(0.5f);
            Assert.Equal(30, Data.Diamond);
            Assert.Equal(10, Data.Vitality);
            Assert.NotNull(TopView("StoreView/CNBDiamondStoreView"));

            Press(view, "_buySmallBtn");
            TestEnv.Run(0.5f);
            // 30 − 25 leaves 5 diamonds, and energy goes from 10 to 40. The counter shows it
            // against 100, and the energy store closes.
            Assert.Equal(5, Data.Diamond);
            Assert.Equal(40, Data.Vitality);
            Assert.Equal("40/100", Txt(vit, "VITNum"));
            Assert.Null(TopView("PNBEnergyStoreView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J9: after an hour away CNBOfflineCoinView shows the offline coins and collect pays them once; after two hours in the background a video pays them doubled.</summary>
        [Fact]
        public void OfflineCoinsAreCollectedOncePlainOrDoubledAfterVideo()
        {
            SetUp();
            // Shifted back before Init so the manager reads an hour away.
            Away(CoinTime, 3600);
            CNBOfflineDataManager.Instance.Init();
            var widget = OfflineWidget();
            EngineLoop.Tick(0.02f);
            // An hour away gives 360 coins, consistent with one coin per 10 s.
            Assert.Equal("360", Txt(widget, "_rewardText"));

            Press(widget, "_getRewardBtn");
            var view = TopView("CNBOfflineCoinView");
            Assert.Equal("+ 360", Txt(view, "offlineCoins"));
            // The doubled option is offered as 720.
            Assert.Equal("720", Txt(view, "multipleCoins"));
            // With 0 diamonds the diamond option is disabled, and pressing it pays nothing.
            Assert.False(Btn(view, "diamondBtn").interactable);
            Press(view, "diamondBtn");
            TestEnv.Run(1.5f);
            Assert.Equal(0, Data.Coin);
            Press(view, "backButton");
            TestEnv.Run(1.5f);
            // Back collects the plain 360 and closes the view; the widget drops to 0, and pressing
            // it again opens nothing.
            Assert.Equal(360, Data.Coin);
            Assert.Null(TopView("CNBOfflineCoinView"));
            Assert.Equal("0", Txt(widget, "_rewardText"));
            Press(widget, "_getRewardBtn");
            Assert.Null(TopView("CNBOfflineCoinView"));

            // The time is shifted while paused, so the resume counts two hours: 720 coins, doubled
            // by the video to 1440 on top of the earlier 360.
            Pause(true);
            Away(CoinTime, 7200);
            Pause(false);
            Press(widget, "_getRewardBtn");
            Press(TopView("CNBOfflineCoinView"), "getDouble");
            TestEnv.Run(1.5f);
            Assert.Equal(360 + 1440, Data.Coin);
            Assert.Null(TopView("CNBOfflineCoinView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J9 rules: the diamond option spends the offline cost for triple coins; 70 s away or less earns nothing; offline time stops at a day.</summary>
        [Fact]
        public void OfflineDiamondOptionAndOfflineTimeLimits()
        {
            SetUp();
            // Ten diamonds; the diamond option costs 3 here (10 → 7) and pays triple: 360 × 3 =
            // 1080.
            Data.Diamond = 10;
            Away(CoinTime, 3600);
            var offline = CNBOfflineDataManager.Instance;
            offline.Init();
            var widget = OfflineWidget();
            EngineLoop.Tick(0.02f);
            Press(widget, "_getRewardBtn");
            Press(TopView("CNBOfflineCoinView"), "diamondBtn");
            TestEnv.Run(1.5f);
            Assert.Equal(7, Data.Diamond);
            Assert.Equal(1080, Data.Coin);

            Pause(true);
            // 60 s away is within the 70 s that earns nothing.
            Away(CoinTime, 60);
            Pause(false);
            Assert.False(offline.HasOfflineCoins());
            // No pause comes first here, yet the resume still reads the new time. Three days are
            // capped at one day: 86400 s at one coin per 10 s gives 8640, with no remaining time
            // left to fill.
            Away(CoinTime, 3 * 86400);
            Pause(false);
            EngineLoop.Run(5, 1f);
            Assert.Equal(8640, offline.OfflineCoins());
            Assert.Equal(0, offline.GetOfflineRemainTime());
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J9: energy comes back by one per 180 s, away (counted once) or in play, up to 100.</summary>
        [Fact]
        public void EnergyComesBackOnePer180SecondsUpTo100()
        {
            SetUp();
            Data.Vitality = 50;
            // 1800 s at one energy per 180 s is 10, so Init raises 50 to 60.
            Away(VitTime, 1800);
            CNBOfflineDataManager.Instance.Init();
            Assert.Equal(60, Data.Vitality);
            // A resume right after Init does not count the same time away a second time.
            Pause(false);
            Assert.Equal(60, Data.Vitality);
            // 179 s of play adds nothing; two more seconds pass 180 and add one.
            EngineLoop.Run(179, 1f);
            Assert.Equal(60, Data.Vitality);
            EngineLoop.Run(2, 1f);
            Assert.Equal(61, Data.Vitality);

            Pause(true);
            // 7200 s would add 40, taking 61 to 101, but energy stops at 100, and further play at
            // the cap adds nothing.
            Away(VitTime, 7200);
            Pause(false);
            Assert.Equal(100, Data.Vitality);
            EngineLoop.Run(181, 1f);
            Assert.Equal(100, Data.Vitality);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J17: the sound and vibration toggles persist and sound mutes HQSound; restore finds nothing and says so.</summary>
        [Fact]
        public void SettingsTogglesPersistAndRestoreFindsNothing()
        {
            SetUp();
            var prefab = WindowPrefab<CNBSettingView>("CNBSettingView");
            Buttons(prefab, "back", "feedback", "remind", "restoreBtn", "sound");
            Texts(prefab, "virbrateText", "soundText");
            // The loading view's container is its TipWindow child.
            var loading = WindowPrefab<CNBInternetLoadingView>("CNBInternetLoadingView", "TipWindow").gameObject;
            TestEnv.Child(loading, "Loading");
            var tip = loading.transform.Find("TipWindow").gameObject;
            Comp<Text>(tip, "Title");
            Comp<Text>(tip, "contentText");
            Comp<Button>(tip, "okBtn");
            var top = new GameObject("CNBMainTopContainer").AddComponent<CNBMainTopContainer>();
            Buttons(top, "settingBtn");
            // Music is playing so a mute shows on HQSound's AudioSource.
            HQSound.PlayMusic("CNBMainBgAudio", 0.6f, true);
            var music = GameObject.Find("HQSound").GetComponent<AudioSource>();
            EngineLoop.Tick(0.02f);

            Press(top, "settingBtn");
            TestEnv.Run(0.5f);
            var view = TopView("CNBSettingView");
            Assert.Equal("Sound: ON", Txt(view, "soundText"));
            // Sound off mutes the music; remind turns vibration off; both are saved as "0" under
            // their keys.
            Press(view, "sound");
            Press(view, "remind");
            Assert.True(music.mute);
            Assert.Equal("0", PlayerPrefs.GetString("UNITY_CNB_SOUND_STATUS"));
            Assert.Equal("0", PlayerPrefs.GetString("UNITY_CNB_VIBRATE_STATU"));
            Press(view, "back");
            TestEnv.Run(0.5f);
            Assert.Null(TopView("CNBSettingView"));

            Press(top, "settingBtn");
            TestEnv.Run(0.5f);
            view = TopView("CNBSettingView");
            Assert.Equal("Sound: OFF", Txt(view, "soundText"));
            Assert.Equal("Vibrate: OFF", Txt(view, "virbrateText"));
            HQSound.PlaySound("CNBGetCoinDiamondAudio");
            // A sound started after muting is muted as well, on every AudioSource under HQSound.
            Assert.All(GameObject.Find("HQSound").GetComponents<AudioSource>(), a => Assert.True(a.mute));

            // With nothing to restore, a notice says so and the no-ads flag stays false.
            Press(view, "restoreBtn");
            TestEnv.Run(0.5f);
            var shown = TopView("CNBInternetLoadingView");
            Assert.Equal("NOTICE!", Txt(shown, "TipWindow/Title"));
            Assert.Equal("No purchase restored.", Txt(shown, "TipWindow/contentText"));
            Assert.True(Shown(shown, "TipWindow"));
            Assert.False(Data.isNoAds);
            Press(shown, "TipWindow/okBtn");
            TestEnv.Run(0.5f);
            Assert.Null(TopView("CNBInternetLoadingView"));

            Press(top, "settingBtn");
            TestEnv.Run(0.5f);
            // Toggling sound again unmutes the music.
            Press(TopView("CNBSettingView"), "sound");
            Assert.False(music.mute);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J17: at the bonus_config level the level-up screen opens rate-us; rating and coming back pays the like bonus once and closes it.</summary>
        [Fact]
        public void RateUsPaysTheConfiguredLikeBonusOnce()
        {
            SetUp();
            // Rate-us is enabled for level 1 with a 150-coin reward.
            LikeBonus(true, 1);
            Package<CNBUserPackage>();
            var view = LevelUpView();
            view.gameObject.SetActive(true);
            var rateUs = view.transform.Find("RateUs");
            // The level-up view needs this much time before rate-us is shown.
            TestEnv.Run(1.2f);
            Assert.True(rateUs.gameObject.activeSelf);
            Assert.True(Shown(rateUs, "Container"));
            Assert.Equal("150", Txt(view, "RateUsReward"));

            Press(view, "RateUsActionBtn");
            // The action opens the store page for this app's identifier.
            Assert.Equal("market://details?id=" + Application.identifier, Application.LastOpenedURL);
            view.SendMessage("OnApplicationFocus", true);
            TestEnv.Run(1.5f);
            // Focus comes back twice, yet coins end at 150, not 300, so the bonus is paid once and
            // the window closes.
            view.SendMessage("OnApplicationFocus", true);
            TestEnv.Run(1.5f);
            Assert.Equal(150, Data.Coin);
            Assert.False(Shown(rateUs, "Container"));
            Assert.False(Shown(view, "mask"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J17: the rate-us close button closes it unpaid; it is not offered when the like bonus is off or set for another level.</summary>
        [Fact]
        public void RateUsClosesUnpaidAndShowsOnlyWhereConfigured()
        {
            SetUp();
            Package<CNBUserPackage>();
            LikeBonus(true, 1);
            var view = LevelUpView();
            view.gameObject.SetActive(true);
            TestEnv.Run(1.2f);
            var rateUs = view.transform.Find("RateUs");
            // Closing pays nothing and hides the container and mask.
            Press(rateUs, "close");
            TestEnv.Run(1f);
            Assert.False(Shown(rateUs, "Container"));
            Assert.False(Shown(view, "mask"));
            Assert.Equal(0, Data.Coin);

            // Rate-us is not offered when disabled, or when the requirement is level 2.
            foreach (var (enable, level) in new[] { (false, 1), (true, 2) })
            {
                LikeBonus(enable, level);
                view = LevelUpView();
                view.gameObject.SetActive(true);
                TestEnv.Run(1.2f);
                Assert.False(Shown(view, "RateUs"));
            }
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J22: the coin icon opens one debug panel, only in a development build; it adds coins and diamonds and sets the level.</summary>
        [Fact]
        public void DebugPanelAddsCurrenciesAndSetsTheLevel()
        {
            SetUp();
            // The debug prefab carries the children and input fields the panel uses, plus a GoView
            // button.
            var prefab = EngineLoop.CreatePrefab("Debug/CNBDebugView");
            foreach (var name in new[] { "UnlockSkin", "AddCoins", "AddDiamonds", "SetLevel", "SetSpeed", "SetPower", "SetCoinLevel", "Close", "ViewContainer" })
            {
                TestEnv.Child(prefab, name);
            }
            foreach (var name in new[] { "InputField", "SpeedInputField", "PowerInputField", "CoinLevelInputField" })
            {
                Comp<InputField>(prefab, name);
            }
            Comp<Button>(prefab, "GoView");
            prefab.AddComponent<CNBDebug.CNBDebugView>();
            var coin = Package<CNBHomeUserPackage>()._coinView;
            EngineLoop.Tick(0.02f);
            try
            {
                // Outside a development build the icon click opens no panel.
                Click(coin, "Icon");
                Assert.Null(Object.FindObjectOfType<CNBDebug.CNBDebugView>());

                // Set for this test only; the finally block puts it back for later tests.
                Debug.isDebugBuild = true;
                // Two clicks still leave a single panel.
                Click(coin, "Icon");
                Click(coin, "Icon");
                EngineLoop.Tick(0.02f);
                var panel = Assert.Single(Object.FindObjectsOfType<CNBDebug.CNBDebugView>());
                Click(panel, "AddCoins");
                Click(panel, "AddDiamonds");
                panel.transform.Find("InputField").GetComponent<InputField>().text = "7";
                Click(panel, "SetLevel");
                // From zero, AddCoins gives 10000, AddDiamonds gives 100, and SetLevel takes 7
                // from InputField; the coin counter shows the new total.
                Assert.Equal(10000, Data.Coin);
                Assert.Equal("10,000", Txt(coin, "CoinNum"));
                Assert.Equal(100, Data.Diamond);
                Assert.Equal(7, CNBGameData.Instance.GameLevel);

                // Closing removes the panel, and the next icon click opens a new one.
                Click(panel, "Close");
                EngineLoop.Tick(0.02f);
                Assert.Null(Object.FindObjectOfType<CNBDebug.CNBDebugView>());
                Click(coin, "Icon");
                Assert.NotNull(Object.FindObjectOfType<CNBDebug.CNBDebugView>());
                Assert.Empty(EngineLoop.Errors);
            }
            finally
            {
                Debug.isDebugBuild = false;
            }
        }
    }
}
