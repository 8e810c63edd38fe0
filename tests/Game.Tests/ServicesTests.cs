using System.Linq;
using System.Reflection;
using CNBData;
using CNBEventLgger;
using CNBGame;
using CNBUtil;
using EvveRix;
using FennoTro;
using GiftClient;
using GiftCore.Iap;
using GiftUnityNetwork;
using LitJson;
using PNBRank;
using UnityEngine;
using UnityEngine.UI;
using XiEventSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 4: remote switches, store data and billing, leaderboard and analytics over the SDK stand-ins.</summary>
    public class ServicesTests : GameTest
    {
        /// <summary>J23: the switch manager keeps its defaults without a config and takes the served switches with it; the forced multiple and the group path follow the config and the user.</summary>
        [Fact]
        public void RemoteSwitchesMultipleAndGroupPath()
        {
            var switches = CNBGlobalFunctionSwitchManager.Instance;
            switches.Init();
            Assert.False(switches.ShowVideoIconSwitcher);
            Assert.True(switches.SubscribeVipTextDesSwicher);

            GiftConfigCache.Instance.LoadRemoteConfig();
            switches.Init();
            Assert.True(switches.ShowVideoIconSwitcher);
            Assert.False(switches.SubscribeVipTextDesSwicher);
            Assert.True(switches.GameOverMultipleRewardSwotch);

            Assert.Equal(2, CNBMultipleShowManager.Instance.GetMultipleShow(3.5f));
            Assert.Equal(34, CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(45, 1.5f));
            Assert.Equal("group_1/X", Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("X"));
        }

        /// <summary>J11: the store lists the local coin and diamond packs, a store row builds one item per pack in order, and buying one answers unpaid and grants nothing.</summary>
        [Fact]
        public void StoreListsLocalPacksAndUnpaidPurchaseGrantsNothing()
        {
            TestEnv.Atlases();
            CNBSpriteLoadHelper.Init();
            GiftConfigCache.Instance.LoadRemoteConfig();
            var store = CNBIapStoreManager.Instance;
            var coins = store.GetStoreData(CNBIapStoreManager.StoreType.Coin);
            var diamonds = store.GetStoreData(CNBIapStoreManager.StoreType.Diamond);
            Assert.Equal(new[] { "coins_1", "coins_2", "coins_3", "coins_4" }, coins.Select(i => i.product_id));
            Assert.Equal(new[] { "diamonds_1", "diamonds_2", "diamonds_3", "diamonds_4" }, diamonds.Select(i => i.product_id));
            Assert.All(coins.Concat(diamonds), i => Assert.True(i.local_data));
            Assert.Equal(coins.Select(i => i.sku), store.GetStoreItemOrder(CNBIapStoreManager.StoreType.Coin).Select(p => p.sku));
            store.InitIAP();

            var row = new GameObject("CNBIAPItemScroll", typeof(RectTransform));
            var content = TestEnv.Child(row, "Content", typeof(RectTransform)).transform;
            row.AddComponent<CNBIAPItemScroll>().CreatScroll(CNBIapStoreManager.StoreType.Diamond, StoreItemPrefab());
            Assert.Equal(4, content.childCount);
            Assert.Equal("$ 4.99", content.GetChild(1).Find("price").GetComponent<Text>().text);
            Assert.Equal("300", content.GetChild(1).Find("DiamondNum").GetComponent<Text>().text);

            content.GetChild(0).Find("BuyBtn").GetComponent<Button>().onClick.Invoke();
            PurchaseManager.eIapResult? result = null;
            Singleton<CNBPurchaseManager>.Instance.Purchase(diamonds[0], (r, p, e) => result = r);
            TestEnv.Run(0.5f);

            Assert.Contains("[EventLogger] diamond_shop action=diamonds_1", EventLogger.Instance.LoggedEvents);
            Assert.Equal(PurchaseManager.eIapResult.unpaid, result);
            Assert.Equal(0, CNBDataMananger.Instance.Diamond);
            Assert.Equal(0, store.StoreUIParamIndex);
            Assert.Null(Client.UploadedUserData);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>An item the catalogue does not hold fails before the store, even when the store would pay.</summary>
        [Fact]
        public void ItemOutsideCatalogueFailsBeforeStore()
        {
            GiftConfigCache.Instance.LoadRemoteConfig();
            CNBIapStoreManager.Instance.InitIAP();
            PurchaseManager.TestGrantNextPurchase = true;
            try
            {
                PurchaseManager.eIapResult? result = null;
                Singleton<CNBPurchaseManager>.Instance.Purchase(new GiftIAPInfo { sku = "store_gems_pack_0.99", product_id = "diamonds_1" }, (r, p, e) => result = r);
                Assert.Equal(PurchaseManager.eIapResult.failed, result);
                Assert.True(PurchaseManager.TestGrantNextPurchase);
            }
            finally
            {
                PurchaseManager.TestGrantNextPurchase = false;
            }
        }

        /// <summary>J15: two users post scores, each fetch ranks the current user and computes its score, a user without a score is unranked, and a rename from the self row masks a listed word.</summary>
        [Fact]
        public void LeaderboardRanksPostedScoresAndRenameMasksWords()
        {
            TestEnv.Atlases();
            CNBSpriteLoadHelper.Init();
            GiftConfigCache.Instance.LoadRemoteConfig();
            var rank = PNBRankManager.Instance;
            rank.InitRemoteConfig();
            PlayerPrefs.SetString(GiftUserInfoCache.UserIdKey, "user_a");
            rank.UpdateUserScore(500, null, null);
            PlayerPrefs.SetString(GiftUserInfoCache.UserIdKey, "user_b");
            rank.UpdateUserScore(20000345, null, null);

            LeaderBoardAPIOutput board = null;
            PlayerPrefs.SetString(GiftUserInfoCache.UserIdKey, "user_a");
            rank.FetchLeaderBoardInfo(b => board = b, null);
            Assert.Equal(2, board.user_rank);
            Assert.Equal(500d, rank.curRankScore);
            Assert.Equal(new[] { "user_b", "user_a" }, board.top_list.Select(e => e.user_id));
            Assert.Equal(new[] { "2", "0" }, board.top_list.Select(e => e.score_unit_part));

            rank.CurUserRank = board.user_rank;
            typeof(PNBRankViewItem).GetField("myName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var item = RankItem();
            item.RefreshUI(board.nearby_list.Single(e => e.rank == 2));
            var userName = TestEnv.Get<Text>(item, "userName");
            Assert.Equal("You", userName.text);
            Assert.Equal("500", TestEnv.Get<Text>(item, "userScore").text);
            TestEnv.Get<Button>(item, "editButton").onClick.Invoke();
            var input = TestEnv.Get<InputField>(item, "newNameInput");
            input.text = " Mr BadWord ";
            input.onEndEdit.Invoke(input.text);
            EngineLoop.Tick(0.02f);
            Assert.Equal("Mr *******", userName.text);
            rank.FetchLeaderBoardInfo(b => board = b, null);
            Assert.Equal("Mr *******", board.top_list[1].user_name);

            PlayerPrefs.SetString(GiftUserInfoCache.UserIdKey, "user_c");
            rank.FetchLeaderBoardInfo(b => board = b, null);
            Assert.Equal(-1, board.user_rank);
            Assert.Equal(0d, rank.curRankScore);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J21: the start-level event carries the current levels and currencies; InitEvent routes the interstitial's callbacks to the trackers.</summary>
        [Fact]
        public void StartLevelEventAndInterstitialLoggers()
        {
            CNBGameData.Instance.GameLevel = 4;
            CNBGameData.Instance.CurSpeedLevel = 3;
            CNBDataMananger.Instance.Coin = 120;
            CNBDataMananger.Instance.Diamond = 7;
            CNBXiCustionTrackHelper.Instance.TrackStartLevel(CNBGameType.normal);
            var started = JsonMapper.ToObject(XiEventTracker.Instance.LoggedEvents.Single());
            Assert.Equal("start_level", (string)started["event_name"]);
            Assert.Equal("normal_4", (string)started["level"]);
            Assert.Equal("3", (string)started["fire_speed_level"]);
            Assert.Equal("1", (string)started["fire_power_level"]);
            Assert.Equal("120", (string)started["user_coins"]);
            Assert.Equal("7", (string)started["user_diamonds"]);

            Singleton<CNBEventHelper>.Instance.InitEvent();
            var closed = false;
            Singleton<CNBADShowManager>.Instance.CheckResultAd(() => closed = true);
            Assert.True(closed);
            var ads = XiEventTracker.Instance.LoggedEvents.Skip(1).Select(JsonMapper.ToObject).ToList();
            Assert.Equal(new[] { "request", "fill", "impression" }, ads.Select(e => (string)e["event_name"]));
            Assert.All(ads, e => Assert.Equal("ResultAd", (string)e["value1"]));
            Assert.Contains("[EventLogger] interstitial placement=ResultAd", EventLogger.Instance.LoggedEvents);
        }

        private static GameObject StoreItemPrefab()
        {
            var prefab = EngineLoop.CreatePrefab("Prefabs/View/StoreView/CNBDiamondStoreItem");
            foreach (var name in new[] { "price", "DiamondNum", "freeText", "BonusDescription", "TagDescription" })
            {
                TestEnv.Child(prefab, name, typeof(Text));
            }
            foreach (var name in new[] { "Icon", "Tag", "DiamondIcon" })
            {
                TestEnv.Child(prefab, name, typeof(Image));
            }
            TestEnv.Child(prefab, "BuyBtn", typeof(Button));
            TestEnv.Child(prefab, "BackGround", typeof(Button));
            TestEnv.Child(prefab, "loading");
            TestEnv.Child(prefab, "star", typeof(ParticleSystem));
            TestEnv.Child(prefab, "Diamond", typeof(RectTransform));
            prefab.AddComponent<CNBDiamondStoreItem>();
            return prefab;
        }

        private static PNBRankViewItem RankItem()
        {
            var go = new GameObject("RankViewItem", typeof(Image));
            var item = go.AddComponent<PNBRankViewItem>();
            foreach (var field in new[] { "rankIcon", "countryImg", "countryBG", "VIPIcon" })
            {
                TestEnv.Set(item, field, TestEnv.Child(go, field, typeof(Image)).GetComponent<Image>());
            }
            foreach (var field in new[] { "rankNum", "userName", "userScore" })
            {
                TestEnv.Set(item, field, TestEnv.Child(go, field, typeof(Text)).GetComponent<Text>());
            }
            TestEnv.Set(item, "editButton", TestEnv.Child(go, "Edit", typeof(Button)).GetComponent<Button>());
            var input = TestEnv.Child(go, "NameInput", typeof(InputField));
            TestEnv.Child(input, "Placeholder", typeof(Text));
            TestEnv.Child(input, "Text", typeof(Text));
            TestEnv.Set(item, "newNameInput", input.GetComponent<InputField>());
            return item;
        }
    }
}
