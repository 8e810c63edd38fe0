/*
 * Drives the daily tasks and daily reward flows through their UI and the shared daily and data
 * singletons. Each test builds the objects the game code looks up by name, presses buttons by
 * invoking onClick, advances simulated time with TestEnv.Run and then checks counters, coins,
 * diamonds and view state. Game days are changed by rewriting the first_enter_time preference and
 * having CNBUpdateDataHelper recompute the day, so progress from one day can be checked against
 * the next. Every test ends by asserting that the engine loop recorded no errors.
 */
using CNBData;
using CNBGame;
using CNBWindow;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>J12 daily tasks and J13 daily reward.</summary>
    public class DailyTests : GameTest
    {
        /// <summary>
        /// Resource path of the reward view, used both to build its prefab under Prefabs/View/ and
        /// to look the open view up in WindowManager.
        /// </summary>
        private const string RewardView = "DailyReward/DALTALINDailyRewardView";

        /// <summary>
        /// Expression-bodied, so each access reads the singleton instance current at that moment
        /// rather than a cached one.
        /// </summary>
        private static CNBDailyFunctionDataManager Daily => CNBDailyFunctionDataManager.Instance;
        private static CNBDataMananger Data => Singleton<CNBDataMananger>.Instance;

        /// <summary>
        /// Runs before each test: upgrade tables and atlases are initialised, then a
        /// CNBHomeUserPackage is built with coin and diamond views so both views exist with their
        /// text, image and button fields bound while the tests pay rewards.
        /// </summary>
        public DailyTests()
        {
            CNBUpgradeManager.Instance.Init();
            TestEnv.Atlases();
            var root = new GameObject("CNBHomeUserPackage");
            var coin = TestEnv.Child(root, "CNBCoinView").AddComponent<CNBCoinView>();
            // Private fields are filled by name through TestEnv.Set, while public ones such as
            // coinUI and Icon are assigned directly.
            TestEnv.Set(coin, "coinNum", Comp<Text>(coin.gameObject, "CoinNum"));
            TestEnv.Set(coin, "addImg", Comp<Image>(coin.gameObject, "AddImg"));
            // coinUI carries a RectTransform and a Button.
            coin.coinUI = TestEnv.Child(coin.gameObject, "CoinUI", typeof(RectTransform), typeof(Button)).transform;
            coin.Icon = Comp<Image>(coin.gameObject, "Icon");
            var diamond = TestEnv.Child(root, "CNBDiamondView").AddComponent<CNBDiamondView>();
            TestEnv.Set(diamond, "diamondNum", Comp<Text>(diamond.gameObject, "DiamondNum"));
            TestEnv.Set(diamond, "addImg", Comp<Image>(diamond.gameObject, "AddImg"));
            diamond.addDiamond = Comp<Button>(diamond.gameObject, "AddDiamond");
            diamond.Icon = Comp<Image>(diamond.gameObject, "Icon");
            // The package component is added last, after both views have their fields, and is then
            // handed both views.
            var package = root.AddComponent<CNBHomeUserPackage>();
            package._coinView = coin;
            package._diamondView = diamond;
        }

        /// <summary>J12: three games complete the play task, claiming it pays its coins, and the next game day starts it again.</summary>
        [Fact]
        public void PlayTaskCompletesPaysAndResetsNextDay()
        {
            // The data settings are loaded and the tip view prefab is made available under its
            // resource path before the controller starts any round.
            CNBGameDataSetting.Init();
            var tip = EngineLoop.CreatePrefab("Prefabs/View/CNBGameTipView");
            TestEnv.Set(tip.AddComponent<CNBGameTipView>(), "_tip", Comp<Text>(tip, "Tip"));
            var game = new GameObject("CNBGameController").AddComponent<CNBGameController>();
            // Three rounds: before each one the play task must still be Ongoing, and after round i
            // the play count equals i (1, 2, 3), so the third round is the one that completes the
            // task.
            for (int i = 1; i <= 3; i++)
            {
                Assert.Equal(DailyTasksStatus.Ongoing, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));
                game.GameStart();
                // 0.15 s of simulated time lets the round start settle before the play count is
                // read.
                TestEnv.Run(0.15f);
                Assert.Equal(i, Daily.DailyPlayTimes);
                // The round is ended by setting its status alone, before the next GameStart.
                game.CurGameStatus = CNBGameStatus.GameOver;
            }
            Assert.Equal(DailyTasksStatus.Complete, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));
            Assert.True(Daily.HasCompleteTask());

            var item = TaskItem();
            // RefreshUI is called twice with the same task, so the assertions below must hold
            // after a repeated refresh.
            item.RefreshUI(Daily.DailyTasksList.Find(t => t.Type == DailyTasksType.PlayTimes));
            item.RefreshUI(Daily.DailyTasksList.Find(t => t.Type == DailyTasksType.PlayTimes));
            Assert.Equal("Claim", Text(item.gameObject, "ItemProgressDes"));
            Assert.Equal("100", Text(item.gameObject, "ItemReward"));
            // The coin total is taken before the claim so that exactly 100 can be checked
            // afterwards.
            var coins = Data.Coin;
            // The claim goes through the button on ItemProgressBg, which is found by name anywhere
            // under the item.
            Find(item.gameObject, "ItemProgressBg").GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(0.1f);
            Assert.Equal(coins + 100, Data.Coin);
            Assert.Equal(DailyTasksStatus.Received, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));
            Assert.False(Daily.HasCompleteTask());
            // After the claim the button is no longer interactable, and the task reads Received
            // with no completed task left.
            Assert.False(Find(item.gameObject, "ItemProgressBg").GetComponent<Button>().interactable);

            // Moving to game day 2 resets the play count to 0 and puts the task back to Ongoing.
            LaunchOnGameDay(2);
            Assert.Equal(0, Daily.DailyPlayTimes);
            Assert.Equal(DailyTasksStatus.Ongoing, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J12: the task table's dot decimals read the same under a comma-decimal culture.</summary>
        [Fact]
        public void TaskConfigReadsDotDecimalsInAnyCulture()
        {
            // Condition 2.5 and Reward 12.5 are written with dot decimals; parsing them inside
            // UnderCommaCulture checks that the reader does not depend on the current culture's
            // decimal separator.
            EngineLoop.SetAsset("CSVTable/group_1/Tasks", new TextAsset("Order,Type,Description,Condition,Reward\n1,PlayTimes,Play,2.5,12.5\n"));
            TestEnv.UnderCommaCulture(() =>
            {
                var task = CNBDailyTasksItemModel.GetDailyTasksItemConfig("group_1/Tasks")[0];
                Assert.Equal(2.5f, task.Condition);
                Assert.Equal(12.5f, task.Reward);
            });
        }

        /// <summary>The chest completes once every task is done; the countdown running out starts the next day in play, and the later launch on that day keeps its progress.</summary>
        [Fact]
        public void ChestAndCountDownDay()
        {
            // first_enter_time is set to one day minus 2 seconds ago (86398 s elapsed), so the
            // day's countdown has about 2 s left and the 3 s run below crosses it.
            PlayerPrefs.SetString("first_enter_time", (TimeUtils.GetCurrentUTSeconds() - 86400 + 2).ToString());
            var finished = 0;
            // Counts OnCountDownFinish events; exactly one is expected once the day boundary is
            // crossed.
            Daily.OnCountDownFinish += () => finished++;
            // Three plays alone leave the box Ongoing; adding two completed levels makes it
            // Complete, with two tasks then counted as complete.
            Daily.DailyPlayTimes = 3;
            Assert.Equal(DailyTasksStatus.Ongoing, Daily.GetDailyTasksStatus(DailyTasksType.Box));
            Daily.DailyCompleteLevels += 2;
            Assert.Equal(DailyTasksStatus.Complete, Daily.GetDailyTasksStatus(DailyTasksType.Box));
            Assert.Equal(2, Daily.DailyTaskCompleteTimes);

            // After 3 s the countdown has fired once, the play count is back to 0 and the box is
            // Ongoing again.
            TestEnv.Run(3f);
            Assert.Equal(1, finished);
            Assert.Equal(0, Daily.DailyPlayTimes);
            Assert.Equal(DailyTasksStatus.Ongoing, Daily.GetDailyTasksStatus(DailyTasksType.Box));
            // A play made after the countdown survives the later launch on day 2, because that
            // launch falls on the same day the countdown already started.
            Daily.DailyPlayTimes += 1;
            LaunchOnGameDay(2);
            Assert.Equal(1, Daily.DailyPlayTimes);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J13: the widget opens the view on today's reward, a claim pays it once, and the next game day pays the next one.</summary>
        [Fact]
        public void DailyRewardPaysOncePerGameDay()
        {
            // The reward view and item prefabs must exist before the widget opens the view.
            RewardPrefabs();
            var widget = new GameObject("DALTALINDailyRewardWidget");
            var enter = Comp<Button>(widget, "EnterBtn");
            // The EnterBtn child is created before the widget is added and initialised.
            widget.AddComponent<DALTALINDailyRewardWidget>().Init();

            enter.onClick.Invoke();
            TestEnv.Run(0.5f);
            var view = WindowManager.GetView(RewardView);
            Assert.NotNull(view);
            // The first reward is 100 coins; in the Content strip, child 0 is labelled Today and
            // child 2 Day 2.
            Assert.Equal("100", Text(view, "curRewardCount"));
            var content = Find(view, "Content").transform;
            Assert.Equal("Today", Text(content.GetChild(0).gameObject, "DayNum"));
            Assert.Equal("Day 2", Text(content.GetChild(2).gameObject, "DayNum"));
            // One claim pays 100 coins and moves the reward day to 2; the view has closed by 1.5 s
            // later.
            Find(view, "ClickBtn").GetComponent<Button>().onClick.Invoke();
            Assert.Equal(100, Data.Coin);
            Assert.Equal(2, Daily.DailyRewardDay);
            TestEnv.Run(1.5f);
            Assert.Null(WindowManager.GetView(RewardView));

            // A second press on the same game day opens no view and pays nothing more.
            enter.onClick.Invoke();
            TestEnv.Run(0.5f);
            Assert.Null(WindowManager.GetView(RewardView));
            Assert.Equal(100, Data.Coin);
            Assert.Equal(2, Daily.DailyRewardDay);

            // On game day 2 the reward shown is 200, so the total becomes 100 + 200 = 300 coins
            // and the reward day moves to 3.
            LaunchOnGameDay(2);
            enter.onClick.Invoke();
            TestEnv.Run(0.5f);
            view = WindowManager.GetView(RewardView);
            Assert.Equal("200", Text(view, "curRewardCount"));
            Find(view, "ClickBtn").GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(1.5f);
            Assert.Equal(300, Data.Coin);
            Assert.Equal(3, Daily.DailyRewardDay);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>Once today's claim is made (the strip moved to day 3) the home queue opens nothing; the next game day it opens day 3 and pays its diamonds.</summary>
        [Fact]
        public void WindowQueueOpensTheRewardOnlyWhenDue()
        {
            RewardPrefabs();
            // The queue is run with the home view open.
            WindowManager.ShowView("HomeView/PNBHomeView");
            // A reward day of 3 stands for today's claim already made, so the queue below opens no
            // reward view.
            Daily.DailyRewardDay = 3;
            var queue = CNBMainViewWindowQueue.Instance;
            queue.EnQueue(WindowType.DailyReward);
            queue.OpenViewInQueue();
            TestEnv.Run(1f);
            Assert.Null(WindowManager.GetView(RewardView));

            // On the next game day the same queue opens day 3, whose reward is 5 diamonds; after
            // the claim coins stay at 0.
            LaunchOnGameDay(2);
            queue.EnQueue(WindowType.DailyReward);
            queue.OpenViewInQueue();
            TestEnv.Run(1f);
            var view = WindowManager.GetView(RewardView);
            Assert.Equal("5", Text(view, "curRewardCount"));
            Find(view, "ClickBtn").GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(1.5f);
            Assert.Equal(5, Data.Diamond);
            Assert.Equal(0, Data.Coin);
            Assert.Null(WindowManager.GetView(RewardView));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Sets first_enter_time to (day − 1) days plus 60 s before now, then recomputes the game
        /// day; for day 2 that is 86460 s ago, which lands 60 s into day 2 rather than on the
        /// boundary. The L suffix makes the product long, and the assertion checks that the
        /// recomputed day matches.
        /// </summary>
        private static void LaunchOnGameDay(int day)
        {
            PlayerPrefs.SetString("first_enter_time", (TimeUtils.GetCurrentUTSeconds() - (day - 1) * 86400L - 60).ToString());
            CNBUpdateDataHelper.UpdateGameDay();
            Assert.Equal(day, Data.GameDay);
        }

        /// <summary>
        /// Builds a task item whose children carry the names and component types CNBDailyTasksItem
        /// looks up; the component is added last, once they all exist.
        /// </summary>
        private static CNBDailyTasksItem TaskItem()
        {
            var go = new GameObject("CNBDailyTasksItem");
            foreach (var name in new[] { "TaskDescribe", "ItemReward", "ItemProgressDes" })
            {
                Comp<Text>(go, name);
            }
            Comp<Image>(go, "ItemProgress");
            Comp<Image>(go, "ItemRewardType");
            TestEnv.Child(go, "ItemProgressBg", typeof(Image), typeof(Button));
            // The claim button's shine sits under the item root.
            Flash(go, "BtnFlashAnimation");
            return go.AddComponent<CNBDailyTasksItem>();
        }

        /// <summary>
        /// Builds both reward prefabs with every named child in place before the view and item
        /// components are added.
        /// </summary>
        private static void RewardPrefabs()
        {
            var view = EngineLoop.CreatePrefab("Prefabs/View/" + RewardView);
            TestEnv.Child(view, "Content", typeof(RectTransform));
            var click = TestEnv.Child(view, "ClickBtn", typeof(RectTransform), typeof(Button), typeof(Image));
            // DoubleBtn has its own shine, description text and VideoBtnTag child.
            var video = TestEnv.Child(view, "DoubleBtn", typeof(RectTransform), typeof(Button), typeof(Image));
            Flash(click, "BtnFlashAnimation");
            Flash(video, "BtnFlashAnimation2");
            Comp<Text>(click, "ClickDes");
            Comp<Text>(video, "VideoDes");
            TestEnv.Child(video, "VideoBtnTag");
            Comp<Text>(view, "curRewardCount");
            Comp<Image>(view, "curRewardIcon");
            view.AddComponent<DALTALINDailyRewardView>();

            // Each reward slot prefab keeps its icon, background, frame, count, day label and star
            // under a Container child.
            var item = EngineLoop.CreatePrefab("Prefabs/View/DailyReward/DALTALINDailyRewardItem");
            var container = TestEnv.Child(item, "Container", typeof(RectTransform));
            foreach (var name in new[] { "RewardIcon", "Background", "Frame" })
            {
                TestEnv.Child(container, name, typeof(RectTransform), typeof(Image));
            }
            TestEnv.Child(container, "RewardCount", typeof(RectTransform), typeof(Text));
            Comp<Text>(container, "DayNum");
            TestEnv.Child(container, "star");
            item.AddComponent<DALTALINDailyRewardItem>();
        }

        /// <summary>A shine two levels under its button, as CNBBtnFlashAnimation scales its grandparent.</summary>
        private static void Flash(GameObject button, string name)
        {
            // A "Mask" object sits between the button and the shine, giving the shine the button
            // as its grandparent.
            var go = TestEnv.Child(TestEnv.Child(button, name + "Mask"), name);
            var flash = go.AddComponent<CNBBtnFlashAnimation>();
            TestEnv.Set(flash, "line", TestEnv.Child(go, "line").transform);
            // The three image fields are bound, each to its own child named after the field.
            foreach (var field in new[] { "flash", "line1", "line2" })
            {
                TestEnv.Set(flash, field, Comp<Image>(go, field));
            }
        }

        /// <summary>
        /// Creates a named child carrying a RectTransform and a T, then returns that T.
        /// </summary>
        private static T Comp<T>(GameObject parent, string name) where T : Component
        {
            return TestEnv.Child(parent, name, typeof(RectTransform), typeof(T)).GetComponent<T>();
        }

        private static GameObject Find(GameObject root, string name)
        {
            // Looks the object up by name across the whole hierarchy under root.
            return GameUIUtils.CollectAllGameObjects(root)[name];
        }

        private static string Text(GameObject root, string name)
        {
            // Reads the text of the Text component on the named object.
            return Find(root, name).GetComponent<Text>().text;
        }
    }
}
