/*
 * Tests the level map, the leaderboard and the map skin by building their prefabs and rows in
 * code. Each object is wired by setting its private fields by name, then the test loads or
 * activates it and advances the engine loop with Tick or Run before checking the resulting state.
 * SetUp must run first in each test so the atlases hold named sprites and the game set-up has run.
 * The map tests also need MapPrefab registered before OpenMap loads the scene and shows the view.
 * Every test ends by asserting that the loop recorded no errors.
 */
using System.Linq;
using System.Reflection;
using CNBData;
using CNBGame;
using CNBUtil;
using EvveRix;
using FennoTro;
using GiftClient;
using GiftUnityNetwork;
using PNBRank;
using PNBViewMap;
using SuperScrollView;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 10: the leaderboard, the level map and the map skin in game, after the start's set-up.</summary>
    public class MapRankTests : GameTest
    {
        /// <summary>
        /// Sprites are built with only a name, so the map assertions compare sprite names to learn
        /// which level state was drawn.
        /// </summary>
        private static readonly string[] MapSprites = { "pnb_map_boss_level_ongoing", "pnb_map_boss_level_lock", "pnb_map_boss_level_passing", "pnb_map_normal_level_passing", "pnb_map_normal_level_lock" };
        /// <summary>
        /// The rank atlas gets the three medal icons, the three row backgrounds and two country
        /// icons, all matched by name in the leaderboard test.
        /// </summary>
        private static readonly string[] RankSprites = { "cnb_rank_item_icon1", "cnb_rank_item_icon2", "cnb_rank_item_icon3", "cnb_rank_view_item_top", "cnb_rank_view_item_normal", "cnb_rank_view_item_self", "cnb_country_icon_US", "cnb_country_icon_Bg" };

        /// <summary>The start's set-up with the Map and Rank atlases holding their named sprites.</summary>
        private static void SetUp()
        {
            // TestEnv.Atlases runs first, and its Map and Rank sprite arrays are then overwritten,
            // so the order of these three lines matters.
            TestEnv.Atlases();
            Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasMap").GetComponent<CNBSpriteData>().sprites = MapSprites.Select(n => new Sprite { name = n }).ToArray();
            Resources.Load<GameObject>("Prefabs/Atlas/CNBAtlasRank").GetComponent<CNBSpriteData>().sprites = RankSprites.Select(n => new Sprite { name = n }).ToArray();
            // The set-up component only does its work once the loop runs, so the half second of
            // Run lets its start-up finish before any test code continues.
            new GameObject("CNBGameSetUp").AddComponent<CNBGameSetUp>();
            TestEnv.Run(0.5f);
        }

        /// <summary>
        /// Creates a child named name carrying a RectTransform and T, stores that T in owner's
        /// field by name, and returns it so callers can chain further set-up.
        /// </summary>
        private static T Bound<T>(Component owner, string field, GameObject parent, string name) where T : Component
        {
            var go = TestEnv.Child(parent, name, typeof(RectTransform), typeof(T));
            TestEnv.Set(owner, field, go.GetComponent<T>());
            return go.GetComponent<T>();
        }

        /// <summary>The map prefab: back buttons and the list, whose four segment templates hold 8, 8, 7 and 7 level buttons with their bars.</summary>
        private static void MapPrefab()
        {
            // The prefab path matches the "Map/PNBMapView" name that OpenMap later passes to
            // ShowView.
            var prefab = EngineLoop.CreatePrefab("Prefabs/View/Map/PNBMapView");
            var view = prefab.AddComponent<PNBMapView>();
            Bound<Button>(view, "_backBtn", prefab, "Back");
            // The back-to-current button gets an Image because the first map test reads its sprite
            // through image.
            Bound<Button>(view, "_backToCurBtn", prefab, "BackToCur").gameObject.AddComponent<Image>();
            // The two direction sprites are distinguished only by name; the first map test expects
            // "down" once the current level is moved below the screen.
            TestEnv.Set(view, "_upToCurSprite", new Sprite { name = "up" });
            TestEnv.Set(view, "_downToCurSprite", new Sprite { name = "down" });
            var list = Bound<LoopListView2>(view, "_loopListView", prefab, "List");
            list.Content = TestEnv.Child(list.gameObject, "Content").transform;
            // The template sizes add up to 8+8+7+7 = 30 levels, so one pass over the four
            // templates covers a 30-level group.
            var slots = new[] { 8, 8, 7, 7 };
            for (var t = 0; t < 4; t++)
            {
                // The templates are named PNBMapItem1 to PNBMapItem4 and start inactive, so only
                // copies made by the list become visible.
                var item = TestEnv.Child(list.gameObject, "PNBMapItem" + (t + 1), typeof(LoopListViewItem2));
                item.SetActive(false);
                var segment = item.AddComponent<PNBMapItemBase>();
                var levels = new PNBMapSingleLevel[slots[t]];
                var bars = new PNBMapProgress[slots[t]];
                for (var i = 0; i < slots[t]; i++)
                {
                    // Each level carries an Image whose sprite shows its state, a Button whose
                    // interactable flag shows whether it can be tapped, and a Num text with an
                    // Outline that the first map test checks on the current level.
                    var level = TestEnv.Child(item, "Level" + i, typeof(RectTransform), typeof(Image), typeof(Button));
                    levels[i] = level.AddComponent<PNBMapSingleLevel>();
                    Bound<Text>(levels[i], "_levelNumText", level, "Num").gameObject.AddComponent<Outline>();
                    // Bars are created in step with the levels, so bar i pairs with level i in the
                    // progress array.
                    bars[i] = TestEnv.Child(item, "Bar" + i).AddComponent<PNBMapProgress>();
                    Bound<Image>(bars[i], "_progressImg", bars[i].gameObject, "Fill");
                }
                TestEnv.Set(segment, "_levelObjs", levels);
                TestEnv.Set(segment, "_progressObjs", bars);
            }
        }

        /// <summary>Opens the map as its opener would and lets the list fill.</summary>
        private static PNBMapView OpenMap()
        {
            // The scene is loaded, the view is shown and InitMap is called, and one tick then lets
            // the loop list create its shown items.
            SceneManager.LoadScene("CNB_Main");
            var view = Singleton<CNBWindow.CNBNormalWindow>.Instance.ShowView("Map/PNBMapView").GetComponent<PNBMapView>();
            view.InitMap();
            EngineLoop.Tick(0.02f);
            return view;
        }

        /// <summary>
        /// Returns the level array of the list item shown at index, so index must be an item the
        /// list currently shows.
        /// </summary>
        private static PNBMapSingleLevel[] Segment(PNBMapView view, int index)
        {
            var item = TestEnv.Get<LoopListView2>(view, "_loopListView").GetShownItemByItemIndex(index);
            return TestEnv.Get<PNBMapSingleLevel[]>(item.GetComponent<PNBMapItemBase>(), "_levelObjs");
        }

        /// <summary>J16: the map builds segments up to the table's 10 levels, marks passed, current, locked and boss levels, follows the current level off screen, moves back to it and goes back home.</summary>
        [Fact]
        public void MapMarksLevelsUpToTheCountAndGoesBackHome()
        {
            // With the level set to 7 before set-up, levels 1–6 count as passed, 7 is current and
            // 8 onward are locked.
            CNBGameData.Instance.GameLevel = 7;
            SetUp();
            MapPrefab();
            var view = OpenMap();
            var list = TestEnv.Get<LoopListView2>(view, "_loopListView");

            // The table's 10 levels need two list items: 8 levels in the first and 2 in the
            // second.
            Assert.Equal(2, list.ItemTotalCount);
            Assert.Equal(2, list.Content.childCount);
            Assert.Equal(0, list.MovedToItemIndex);
            var first = Segment(view, 0);
            var second = Segment(view, 1);
            Assert.All(first, level => Assert.True(level.gameObject.activeSelf));
            // Only levels 9 and 10 exist in the second item, so its remaining six slots stay
            // hidden.
            Assert.Equal(new[] { true, true, false, false, false, false, false, false }, second.Select(l => l.gameObject.activeSelf));
            var bars = TestEnv.Get<PNBMapProgress[]>(first[0].transform.parent.GetComponent<PNBMapItemBase>(), "_progressObjs");
            // The first level has no bar leading into it, so its bar is hidden.
            Assert.False(bars[0].gameObject.activeSelf);
            // Bars into levels 1–7 (passed or current) are full, and the bar into locked level 8
            // is empty.
            Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 0f }, bars.Select(b => TestEnv.Get<Image>(b, "_progressImg").fillAmount));

            Text Num(PNBMapSingleLevel level) => TestEnv.Get<Text>(level, "_levelNumText");
            string Look(PNBMapSingleLevel level) => level.GetComponent<Image>().sprite.name;
            // first[2] is level 3, which is passed, so it shows the normal passing sprite and cyan
            // text.
            Assert.Equal("3", Num(first[2]).text);
            Assert.Equal("pnb_map_normal_level_passing", Look(first[2]));
            Assert.Equal("#26fdfe".HexToColor(), Num(first[2]).color);
            // first[4] is level 5, a boss; a passed boss shows the boss passing sprite and hides
            // its number.
            Assert.Equal("pnb_map_boss_level_passing", Look(first[4]));
            Assert.False(Num(first[4]).gameObject.activeSelf);
            // first[6] is level 7, the current one: yellow text, an enabled outline and an active
            // level effect clone.
            Assert.Equal("#ffdc35".HexToColor(), Num(first[6]).color);
            Assert.True(Num(first[6]).GetComponent<Outline>().enabled);
            Assert.True(first[6].transform.Find("PNBMapNorLevelEffect(Clone)").gameObject.activeSelf);
            Assert.Equal("pnb_map_normal_level_lock", Look(first[7]));
            Assert.Equal("#7f7f7f".HexToColor(), Num(first[7]).color);
            // second[0] is level 9 and second[1] is level 10, a locked boss.
            Assert.Equal("9", Num(second[0]).text);
            Assert.Equal("pnb_map_boss_level_lock", Look(second[1]));
            // Levels 1–7 can be tapped; locked level 8 cannot.
            Assert.Equal(new[] { true, true, true, true, true, true, true, false }, first.Select(l => l.GetComponent<Button>().interactable));

            var backToCur = TestEnv.Get<Button>(view, "_backToCurBtn");
            // One tick with the current level on screen leaves the back-to-current button hidden.
            EngineLoop.Tick(0.02f);
            Assert.False(backToCur.gameObject.activeSelf);
            // Moving level 7 to y −1200 puts it below view, so the next tick shows the button with
            // the "down" sprite.
            first[6].transform.position = new Vector3(0, -1200f, 0);
            EngineLoop.Tick(0.02f);
            Assert.True(backToCur.gameObject.activeSelf);
            Assert.Equal("down", backToCur.image.sprite.name);
            // The last level of a 30-level group sits in that group's fourth item, 40 in the next group's second.
            foreach (var (level, item) in new[] { (30, 3), (60, 7), (40, 5) })
            {
                // Level 40 is the 10th level of the second group; 10 falls in 9–16, which is the
                // group's second item, so the index is 4+1 = 5.
                CNBGameData.Instance.GameLevel = level;
                backToCur.onClick.Invoke();
                Assert.Equal(item, list.MovedToItemIndex);
            }

            var backs = 0;
            // The back callback is counted to prove that one click calls it exactly once.
            view.OnClickBackBtn = () => backs++;
            TestEnv.Get<Button>(view, "_backBtn").onClick.Invoke();
            Assert.Equal(1, backs);
            // After the 0.3 s transition, the map view is closed and the home view is open.
            TestEnv.Run(0.3f);
            Assert.Null(WindowManager.GetView("Map/PNBMapView"));
            Assert.NotNull(WindowManager.GetView("HomeView/PNBHomeView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>A passed level enters the game at that level behind the transition; under 5 energy the energy store opens above the map instead.</summary>
        [Fact]
        public void LevelButtonEntersThatLevelOrOpensEnergyStore()
        {
            CNBGameData.Instance.GameLevel = 7;
            SetUp();
            MapPrefab();
            var view = OpenMap();
            // Vitality of 4 is below the 5 needed, so tapping passed level 3 opens the energy
            // store instead of the game.
            CNBDataMananger.Instance.Vitality = 4;
            Segment(view, 0)[2].GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(0.3f);
            var store = WindowManagerV2.GetView("PNBEnergyStoreView", 5);
            // The store's sorting order of 24 places it above the map, which stays open
            // underneath.
            Assert.Equal(24, store.GetComponent<Canvas>().sortingOrder);
            Assert.NotNull(WindowManager.GetView("Map/PNBMapView"));

            // With 100 vitality, the same tap starts level 3 and closes the map.
            CNBDataMananger.Instance.Vitality = 100;
            Segment(view, 0)[2].GetComponent<Button>().onClick.Invoke();
            TestEnv.Run(0.3f);
            Assert.Equal(3, CNBGameController.Instance.CurrentGameLevel);
            Assert.Null(WindowManager.GetView("Map/PNBMapView"));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>A row as the RankViewItem prefab holds it: background, icons, texts, edit button and name input.</summary>
        private static PNBRankViewItem RankRow(GameObject parent, string name)
        {
            // The row's own Image is the background whose sprite marks a top, normal or self row.
            var go = TestEnv.Child(parent, name, typeof(RectTransform), typeof(Image));
            var row = go.AddComponent<PNBRankViewItem>();
            foreach (var field in new[] { "rankIcon", "countryImg", "countryBG", "VIPIcon" })
            {
                Bound<Image>(row, field, go, field);
            }
            foreach (var field in new[] { "rankNum", "userName", "userScore" })
            {
                Bound<Text>(row, field, go, field);
            }
            Bound<Button>(row, "editButton", go, "Edit");
            var input = Bound<InputField>(row, "newNameInput", go, "NameInput");
            // The name input gets Placeholder and Text children, as the prefab's input holds them.
            TestEnv.Child(input.gameObject, "Placeholder", typeof(Text));
            TestEnv.Child(input.gameObject, "Text", typeof(Text));
            return row;
        }

        private static void Post(string userId, double score)
        {
            // Storing the user id before each update makes every score post count as a separate
            // user.
            PlayerPrefs.SetString(GiftUserInfoCache.UserIdKey, userId);
            MonoSingleton<PNBRankManager>.Instance.UpdateUserScore(score, null, null);
        }

        /// <summary>J15: the leaderboard lists the fetched board (medals for the top three), draws the user's row in the self style and pins it when the user ranks 8th or worse; a rename from the self row masks a listed word.</summary>
        [Fact]
        public void RankViewListsBoardAndMarksUserRow()
        {
            SetUp();
            // Clearing the static myName stops a name cached by an earlier test from leaking into
            // the rows.
            typeof(PNBRankViewItem).GetField("myName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            for (var i = 1; i <= 9; i++)
            {
                // Players p1 to p9 score 9000 down to 1000, so user_me with 50 ranks 10th.
                Post("user_p" + i, 1000 * (10 - i));
            }
            Post("user_me", 50);

            var root = new GameObject("RankView");
            // The root stays inactive while its fields are wired, so PNBRankView's Unity callbacks
            // only run when it is activated below.
            root.SetActive(false);
            var view = root.AddComponent<PNBRankView>();
            var list = Bound<LoopListView2>(view, "_loopListView", root, "List");
            list.Content = TestEnv.Child(list.gameObject, "Content").transform;
            var template = RankRow(list.gameObject, "RankViewItem").gameObject;
            template.AddComponent<LoopListViewItem2>();
            template.SetActive(false);
            var pinned = RankRow(root, "Pinned");
            pinned.gameObject.SetActive(false);
            // The list does no layout: the user's row stays at y 0, below the pinned row's place on screen.
            pinned.transform.localPosition = new Vector3(0, 100, 0);
            TestEnv.Set(view, "_curUserRankItem", pinned);
            Bound<Text>(view, "_countDownText", root, "CountDown");
            root.SetActive(true);
            TestEnv.Run(0.1f);

            Assert.Equal(10, MonoSingleton<PNBRankManager>.Instance.CurUserRank);
            // Once the board arrives, the loading widget is removed from the view.
            Assert.Null(root.transform.Find("FennoTroLoadingWidget(Clone)"));
            var rows = Enumerable.Range(0, 10).Select(i => list.GetShownItemByItemIndex(i).GetComponent<PNBRankViewItem>()).ToArray();
            T Of<T>(PNBRankViewItem row, string field) => TestEnv.Get<T>(row, field);
            // Rank 1 shows the first medal icon and hides its rank number.
            Assert.Equal("cnb_rank_item_icon1", Of<Image>(rows[0], "rankIcon").sprite.name);
            Assert.False(Of<Text>(rows[0], "rankNum").gameObject.activeSelf);
            // Row index 2 (rank 3) still uses the top background.
            Assert.Equal("cnb_rank_view_item_top", rows[2].GetComponent<Image>().sprite.name);
            Assert.Equal("4", Of<Text>(rows[3], "rankNum").text);
            Assert.Equal("Player_p4", Of<Text>(rows[3], "userName").text);
            // p4 scored 1000×(10−4) = 6000, which is shown with a thousands separator.
            Assert.Equal("6,000", Of<Text>(rows[3], "userScore").text);
            Assert.Equal("cnb_rank_view_item_normal", rows[3].GetComponent<Image>().sprite.name);
            Assert.False(Of<Button>(rows[3], "editButton").gameObject.activeSelf);

            // The user's list row and the pinned row both get the self style, rank 10, "You",
            // score 50 and a visible edit button.
            foreach (var self in new[] { rows[9], pinned })
            {
                Assert.Equal("cnb_rank_view_item_self", self.GetComponent<Image>().sprite.name);
                Assert.Equal("10", Of<Text>(self, "rankNum").text);
                Assert.Equal("You", Of<Text>(self, "userName").text);
                Assert.Equal("50", Of<Text>(self, "userScore").text);
                Assert.Equal("#007f63".HexToColor(), Of<Text>(self, "userName").color);
                Assert.True(Of<Button>(self, "editButton").gameObject.activeSelf);
            }
            // The pinned row shows while the user's row at y 0 lies below its place at y 100;
            // moving it to −100 hides it on the next run.
            Assert.True(pinned.gameObject.activeSelf);
            pinned.transform.localPosition = new Vector3(0, -100, 0);
            TestEnv.Run(0.05f);
            Assert.False(pinned.gameObject.activeSelf);

            Of<Button>(rows[9], "editButton").onClick.Invoke();
            var input = Of<InputField>(rows[9], "newNameInput");
            // The entered name loses its outer spaces, and the seven letters of the listed word
            // become seven asterisks.
            input.text = " Mr BadWord ";
            input.onEndEdit.Invoke(input.text);
            TestEnv.Run(0.05f);
            Assert.Equal("Mr *******", Of<Text>(rows[9], "userName").text);
            LeaderBoardAPIOutput board = null;
            // Reading the board back right after the fetch call shows that the masked name was
            // stored at index 9 and not only drawn in the row.
            MonoSingleton<PNBRankManager>.Instance.FetchLeaderBoardInfo(b => board = b, null);
            Assert.Equal("Mr *******", board.top_list[9].user_name);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J14: in the running game the map skin's setter posts OnMapSkinChange and the game view's background follows it; the front overlay hides in plane mode and, in cannon mode, follows too.</summary>
        [Fact]
        public void MapSkinChangeReachesGameBackgroundAndFrontContent()
        {
            SetUp();
            var prefab = EngineLoop.CreatePrefab("Prefabs/View/CNBGameView");
            var gameView = prefab.AddComponent<CNBGameView>();
            // Background, FrontBG and a FrontContent child are wired on the game view prefab that
            // the controller creates.
            var background = Bound<Image>(gameView, "background", prefab, "Background");
            Bound<Image>(gameView, "frontBG", prefab, "FrontBG");
            TestEnv.Child(prefab, "FrontContent", typeof(Image)).AddComponent<CNBFrontContent>();
            SceneManager.LoadScene("CNB_Main");
            EngineLoop.Tick(0.02f);

            var view = CNBGameController.Instance.transform.Find("CNBGameView(Clone)");
            // The background is looked up again on the created clone, because the variable above
            // points at the prefab.
            background = view.Find("Background").GetComponent<Image>();
            // The default skin is 101, and FrontContent starts hidden because the game begins in
            // plane mode.
            Assert.Equal("cnb_map101_bg", background.sprite.name);
            Assert.False(view.Find("FrontContent").gameObject.activeSelf);

            CNBDataMananger.Instance.CurrentMapSkinID = 103;
            // The skin setter updates the background at once, without a tick.
            Assert.Equal("cnb_map103_bg", background.sprite.name);

            CNBGameController.Instance.CurGameMode = CNBGameModeConfig.CNBGameModeType.Cannon;
            // A new front overlay is added after switching to cannon mode, and one tick lets it
            // take the current skin, 103.
            var front = TestEnv.Child(view.gameObject, "CannonFront", typeof(Image));
            front.AddComponent<CNBFrontContent>();
            EngineLoop.Tick(0.02f);
            Assert.Equal("cnb_map103_frontContent", front.GetComponent<Image>().sprite.name);
            CNBDataMananger.Instance.CurrentMapSkinID = 102;
            // Later skin changes reach both the cannon front overlay and the background.
            Assert.Equal("cnb_map102_frontContent", front.GetComponent<Image>().sprite.name);
            Assert.Equal("cnb_map102_bg", background.sprite.name);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
