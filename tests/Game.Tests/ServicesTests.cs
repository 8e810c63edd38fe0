using System.Linq;
using CNBData;
using CNBEventLgger;
using CNBGame;
using EvveRix;
using GiftClient;
using LitJson;
using XiEventSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 4: remote switches and analytics over the SDK stand-ins.</summary>
    public class ServicesTests : GameTest
    {
        /// <summary>J23: the switch manager keeps its defaults without a config and takes the served switches with it; the forced multiple (none without a config or its misc section) and the group path follow the config and the user.</summary>
        [Fact]
        public void RemoteSwitchesMultipleAndGroupPath()
        {
            var switches = CNBGlobalFunctionSwitchManager.Instance;
            switches.Init();
            Assert.False(switches.ShowVideoIconSwitcher);
            Assert.True(switches.SubscribeVipTextDesSwitcher);
            Assert.Equal(3, CNBMultipleShowManager.Instance.GetMultipleShow(3.5f));
            GiftConfigCache.Instance.RemoteConfig = new GiftRemoteConfig();
            Assert.Equal(45, CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(45, 1.5f));
            CNBDataMananger.Instance.Init();
            PNBRank.PNBRankManager.Instance.InitRemoteConfig();
            Assert.Equal(CNBUpgradeManager.GameUpgradeType.none, CNBUpgradeManager.Instance.GetVideoGameUpgradeType());

            GiftConfigCache.Instance.LoadRemoteConfig();
            switches.Init();
            Assert.True(switches.ShowVideoIconSwitcher);
            Assert.False(switches.SubscribeVipTextDesSwitcher);
            Assert.True(switches.GameOverMultipleRewardSwitch);

            Assert.Equal(2, CNBMultipleShowManager.Instance.GetMultipleShow(3.5f));
            Assert.Equal(34, CNBMultipleShowManager.Instance.AdjustMultipleRewardShow(45, 1.5f));
            Assert.Equal("group_1/X", Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("X"));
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
    }
}
