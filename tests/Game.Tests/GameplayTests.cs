/*
 * Plays rounds of the game in simulated time. Game() builds the game view prefab with its brick,
 * bullet, coin, tool, effect and wing launchers and the gun carriage, creates the controller and
 * calls LoadGame. The tests then start a round and drive it with finger presses, sent collision
 * and trigger messages and EngineLoop ticks. Hits are delivered by sending OnCollisionEnter2D or
 * OnTriggerEnter2D directly rather than through physics. Checks cover brick spawning and
 * splitting, level end and crash, pooled object reuse, culture-independent table parsing, wing
 * planes, boosters and upgrade costs.
 */
using System;
using System.Linq;
using CNBData;
using CNBGame;
using CNBGameGunCarriage;
using DG.Tweening;
using EvveRix;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameplayTests : GameTest
    {
        /// <summary>
        /// Holds the controller Game() creates; only tests that call Game() use it.
        /// </summary>
        private CNBGameController _gc;

        /// <summary>The start's set-up, the pools and prefabs a round spawns, and the game view as LoadGame adds it.</summary>
        private void Game()
        {
            // Shared set-up and the round prefabs come first, so the pools exist before LoadGame
            // spawns anything.
            TestEnv.SetUp();
            TestEnv.RoundPrefabs();
            // Adds a pool named after the wing-plane bullet with 3 appended, carrying a
            // Rigidbody2D, a BoxCollider2D and the bullet base component; WingPlanesFire uses wing
            // plane 3.
            TestEnv.Pool(PNBWingPlaneBulletLauncher.WingPlaneBullet + 3, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PNBWingPlaneBulletBase));

            var tip = EngineLoop.CreatePrefab("Prefabs/View/CNBGameTipView");
            TestEnv.Set(tip.AddComponent<CNBGameTipView>(), "_tip", TestEnv.Child(tip, "Tip", typeof(Text)).GetComponent<Text>());

            // The game view prefab is given every child and launcher LoadGame needs, before the
            // controller is created.
            var view = EngineLoop.CreatePrefab("Prefabs/View/CNBGameView");
            var gameView = view.AddComponent<CNBGameView>();
            TestEnv.Set(gameView, "background", TestEnv.Child(view, "Background", typeof(Image)).GetComponent<Image>());
            TestEnv.Set(gameView, "frontBG", TestEnv.Child(view, "FrontBG", typeof(Image)).GetComponent<Image>());
            TestEnv.Child(view, "Bricks").AddComponent<CNBBrickLauncher>();
            TestEnv.Child(view, "Bullets").AddComponent<CNBBulletLauncher>();
            var coins = TestEnv.Child(view, "Coins");
            TestEnv.Child(coins, "icon");
            coins.AddComponent<CNBGameCoinCollectionLauncher>();
            TestEnv.Child(view, "Tools").AddComponent<CNBGameToolsLauncher>();
            // The effect launcher's planeBoomSingle field is bound to a child carrying a
            // ParticleSystem.
            TestEnv.Set(TestEnv.Child(view, "Effects").AddComponent<CNBEffectLauncher>(), "planeBoomSingle", TestEnv.Child(view, "Boom", typeof(ParticleSystem)));
            var wings = TestEnv.Child(view, "Wings");
            // The wing container starts inactive; it is bound as the gun carriage's
            // _wingPlaneContainer, with the left and right wing planes set on the launch timing.
            wings.SetActive(false);
            var timing = wings.AddComponent<PNBWingPlaneLaunchTiming>();
            TestEnv.Set(timing, "_leftWingPlane", Wing(wings, "Left"));
            TestEnv.Set(timing, "_rightWingPlane", Wing(wings, "Right"));
            var plane = TestEnv.Child(view, "GunCarriage", typeof(RectTransform));
            // The gun carriage's move controller is typed as GunCarriage.
            plane.AddComponent<CNBGunCarriageMoveController>().GameObjectType = CNBGameObjectType.GunCarriage;
            TestEnv.Set(plane.AddComponent<CNBGunCarriage>(), "_wingPlaneContainer", wings);

            _gc = new GameObject("CNBGameController").AddComponent<CNBGameController>();
            _gc.LoadGame();
            // One 0.02 s tick runs the first frame after loading.
            EngineLoop.Tick(0.02f);
        }

        /// <summary>
        /// Adds a wing plane under the parent and binds its three effect transforms to new
        /// children.
        /// </summary>
        private static PNBGameWingPlane Wing(GameObject parent, string name)
        {
            var wing = TestEnv.Child(parent, name).AddComponent<PNBGameWingPlane>();
            wing.WingPlane1Effect = TestEnv.Child(wing.gameObject, "Effect1").transform;
            wing.WingPlane5EffectTra = TestEnv.Child(wing.gameObject, "Effect5").transform;
            wing.WingPlane7Effect = TestEnv.Child(wing.gameObject, "Effect7").transform;
            return wing;
        }

        /// <summary>
        /// Children of the brick launcher are the bricks currently on screen.
        /// </summary>
        private static Transform Bricks => CNBBrickLauncher.Instance.transform;

        /// <summary>
        /// Each side gets the message with the other as the collision's object, as a physics
        /// contact would deliver it to both.
        /// </summary>
        private static void Hit(GameObject brick, GameObject by)
        {
            brick.SendMessage("OnCollisionEnter2D", new Collision2D(by));
            by.SendMessage("OnCollisionEnter2D", new Collision2D(brick));
        }

        /// <summary>Bullets of the held finger hit the brick until it is gone.</summary>
        private static void Kill(CNBPlaneBrick brick)
        {
            // The loop stops when the brick's number reaches 0 or the round leaves Gaming; while
            // no bullet exists yet it only ticks 0.02 s and tries again.
            var bullets = CNBBulletLauncher.Instance.transform;
            while (brick._curNumber > 0 && CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {
                if (bullets.childCount > 0)
                {
                    Hit(brick.gameObject, bullets.GetChild(0).gameObject);
                }
                EngineLoop.Tick(0.02f);
            }
        }

        /// <summary>J3: a round of level 1 from GameStart to LevelUpGrade, then a crash on level 2 that ends in GameOver once the revive is spent.</summary>
        [Fact]
        public void PlayLevel()
        {
            Game();
            // Vitality is set to 20; starting the round takes 5, leaving 15.
            CNBDataMananger.Instance.Vitality = 20;
            _gc.GameStart();
            Assert.Equal(15, CNBDataMananger.Instance.Vitality);
            Assert.Equal(CNBGameStatus.Gaming, _gc.CurGameStatus);
            // The entry at [1][0] of the level's brick table is the brick expected on screen after
            // 2.1 s; its size, type and starting number must match the spawned brick.
            var first = PNBLevelValueManager.Instance.GetCurLevelBrickInfo()[1][0];
            TestEnv.Run(2.1f);
            var brick = Bricks.GetChild(0).GetComponent<CNBPlaneBrick>();
            Assert.Equal((first.BrickSize, first.BrickType, first.InitialNumber), (brick.CurBrickInfo.BrickSize, brick.CurBrickInfo.BrickType, brick._curNumber));
            // The brick's scale is its size-list entry divided by 100, so an entry of 100 gives a
            // scale of 1.
            Assert.Equal(PNBLevelValueManager.BrickSizeList[first.BrickSize] / 100f, brick.transform.localScale.x, 3);

            // Holding a finger at (540, 300) makes bullets appear under the bullet launcher within
            // 1 s.
            FingerGestures.FingerDown(new Vector2(540, 300));
            TestEnv.Run(1f);
            var bullets = CNBBulletLauncher.Instance.transform;
            Assert.True(bullets.childCount > 0);

            var number = brick._curNumber;
            // One bullet hit takes exactly 1 off the brick's number.
            Hit(brick.gameObject, bullets.GetChild(0).gameObject);
            Assert.Equal(number - 1, brick._curNumber, 3);
            TestEnv.Run(2f);
            var middle = Bricks.GetChild(1).GetComponent<CNBPlaneBrick>();
            number = middle.CurBrickInfo.InitialNumber;
            // The second brick on screen has size 1; killing it leaves three bricks, the two at
            // indices 1 and 2 each of size 0 with half its starting number (integer division, so 9
            // gives 4).
            Assert.Equal(1, middle.CurBrickInfo.BrickSize);
            Kill(middle);
            Assert.Equal(3, Bricks.childCount);
            Assert.All(new[] {1, 2}, i => Assert.Equal((0, number / 2), (Bricks.GetChild(i).GetComponent<CNBPlaneBrick>().CurBrickInfo.BrickSize, Bricks.GetChild(i).GetComponent<CNBPlaneBrick>()._curNumber)));
            // Up to 100 passes of killing the first brick and running 0.5 s, ending early once the
            // round leaves Gaming.
            for (int guard = 0; guard < 100 && _gc.CurGameStatus == CNBGameStatus.Gaming; guard++)
            {
                if (Bricks.childCount > 0)
                {
                    Kill(Bricks.GetChild(0).GetComponent<CNBPlaneBrick>());
                }
                TestEnv.Run(0.5f);
            }
            // Clearing level 1 puts the game in UpGrade with level 2 reached, the finish event
            // logged, the upgrade process at 1 and some coins earned.
            Assert.Equal(CNBGameStatus.UpGrade, _gc.CurGameStatus);
            Assert.Equal(2, CNBGameData.Instance.GameLevel);
            Assert.Contains("[EventLogger] finish_level level=cnb_level_1", EventLogger.Instance.LoggedEvents);
            Assert.Equal(1f, _gc.CurUpGradeProcess, 3);
            Assert.True(_gc.CurCoin > 0);

            // The test raises the level before continuing; continuing charges no vitality, so it
            // stays at 15.
            _gc.CurrentGameLevel++;
            _gc.GameContinueAfterLevelUpGrade();
            Assert.Equal(15, CNBDataMananger.Instance.Vitality);
            // On level 2 the maximum brick score for index 0 is 12.
            Assert.Equal(12, PNBLevelValueManager.Instance.GetBrickScoreMax(0), 3);
            TestEnv.Run(2.1f);
            var plane = CNBGunCarriage.Instance.gameObject;
            // A brick touching the gun carriage is a crash; after 2 s the round waits in Wait for
            // the revive.
            Bricks.GetChild(0).SendMessage("OnCollisionEnter2D", new Collision2D(plane));
            TestEnv.Run(2f);
            Assert.Equal(CNBGameStatus.Wait, _gc.CurGameStatus);
            // The revive is used here; 4.1 s later a brick is on screen again, and a second crash
            // ends in GameOver.
            _gc.GameContinue();
            TestEnv.Run(4.1f);
            Bricks.GetChild(0).SendMessage("OnCollisionEnter2D", new Collision2D(plane));
            TestEnv.Run(2f);
            Assert.Equal(CNBGameStatus.GameOver, _gc.CurGameStatus);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J3: a bullet that hits mid-swerve and a brick shot down come back from the pool with their new launch's tweens only: the bullet starts on its new lane, the brick spins once.</summary>
        [Fact]
        public void PooledBulletAndBrickRestartTheirTweens()
        {
            Game();
            _gc.GameStart();
            // Takes a bullet from the pool, parents it under the bullet launcher keeping its local
            // position, and launches it over the given distance.
            GameObject Fire(float x, float distance)
            {
                var shot = TrashMan.spawn(CNBGameViewConst.Bullet, new Vector2(x, -500));
                shot.transform.SetParent(CNBBulletLauncher.Instance.transform, false);
                shot.GetComponent<CNBBullet>().Launch(distance);
                return shot;
            }
            var bullet = Fire(0, 100);
            TestEnv.Run(0.1f);
            // A hit 0.1 s into the flight sends the bullet back to the pool mid-swerve; the next
            // spawn returns that same object.
            bullet.SendMessage("OnCollisionEnter2D", new Collision2D(new GameObject("Brick")));
            Assert.Same(bullet, Fire(300, 0));
            EngineLoop.Tick(0.02f);
            // One tick after relaunching at x = 300 the bullet is still at x = 300, so no tween
            // from the earlier flight moved it.
            Assert.Equal(300f, bullet.transform.localPosition.x, 1);

            TestEnv.Run(2.1f);
            var brick = Bricks.GetChild(0).GetComponent<CNBPlaneBrick>();
            FingerGestures.FingerDown(new Vector2(540, 300));
            Kill(brick);
            // The killed brick is the object the pool hands out next under its name.
            Assert.Same(brick.gameObject, TrashMan.spawn(brick.name));
            // The other size is chosen so that a leftover scale from the earlier launch would be
            // visible.
            var size = brick.CurBrickInfo.BrickSize == 0 ? 1 : 0;
            brick.Launch(new CNBBrickBase.CNBBrickBaseInfo { BrickSize = size, BrickType = brick.CurBrickInfo.BrickType, InitialNumber = 5, BrickSizeNum = PNBLevelValueManager.BrickSizeList[size] }, Vector2.zero);
            // DOTween's DOKill returns how many tweens it killed; 1 means BaseImage carries only
            // the new launch's spin.
            Assert.Equal(1, brick.transform.Find("BaseImage").DOKill());
            TestEnv.Run(0.2f);
            // 0.2 s later the scale matches the new size's entry divided by 100.
            Assert.Equal(PNBLevelValueManager.BrickSizeList[size] / 100f, brick.transform.localScale.x, 3);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J3 data: the stage and level tables read their decimal points the same under a comma-decimal device culture.</summary>
        [Fact]
        public void TablesReadDecimalPointsUnderACommaCulture()
        {
            TestEnv.UnderCommaCulture(() =>
            {
                // Both tables are set inside the comma culture, and the values 0.25, 0.5 and 1.5
                // are written with dots.
                EngineLoop.SetAsset("CSVTable/Stages", new TextAsset("ID,StartPercent,EndPercent\n1,0.25,0.5\n"));
                var stage = CNBGameModel.CNBSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig("Stages").Single();
                Assert.Equal((0.25f, 0.5f), (stage.StartPercent, stage.EndPercent));
                EngineLoop.SetAsset("CSVTable/Upgrade", new TextAsset("Level,Property,Cost\n1,1.5,10\n"));
                Assert.Equal(1.5, CNBPropertyModelManager.Instance.GetUpgradePropertyModels("Upgrade")[1].Property);
                // Init loads the game's own tables under the same culture; 1.2 and 1.5 are their
                // decimal values.
                CNBGameDataSetting.Init();
                Assert.Equal(1.2f, CNBGameDataSetting.SingleBrickScoreStageLevelParameterCountConfig[2].LevelParameter);
                Assert.Equal(1.5f, CNBGameDataSetting.CurFailTimesLevelDifficultyDynamicChangeConfig[0].BrickLaunchWaitForSecondsForLastBrickCrash);
            });
        }

        /// <summary>J7: wing plane 3 fires from both wings once Gaming, and its bullet takes its own power off a brick.</summary>
        [Fact]
        public void WingPlanesFire()
        {
            Game();
            // The left wing plane is set to 3 before GameStart; 3.4 s later two wing bullets are
            // in flight.
            PNBWingPlaneManager.Instance.LeftWingPlaneId = 3;
            _gc.GameStart();
            TestEnv.Run(3.4f);
            var wingBullets = PNBWingPlaneBulletLauncher.Instance.transform;
            Assert.Equal(2, wingBullets.childCount);
            var brick = Bricks.GetChild(0).GetComponent<CNBPlaneBrick>();
            var number = brick._curNumber;
            var power = PNBWingPlaneManager.Instance.GetPowerProperty(3);
            // A trigger from the first wing bullet takes plane 3's power off the brick, adds the
            // same amount to the score and removes that bullet, leaving one.
            brick.SendMessage("OnTriggerEnter2D", wingBullets.GetChild(0).GetComponent<Collider2D>());
            Assert.Equal(number - power, brick._curNumber, 3);
            Assert.Equal(power, _gc.CurScore, 3);
            Assert.Equal(1, wingBullets.childCount);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J8: a pickup dropped by the tools launcher and caught by the plane starts its booster, which counts down only while Gaming; clearing also ends a booster added without a countdown.</summary>
        [Fact]
        public void ToolBooster()
        {
            Game();
            _gc.GameStart();
            var tools = CNBGameToolsLauncher.Instance.transform;
            // Drops are repeated, up to 1000 times, until a pickup appears under the tools
            // launcher.
            for (int i = 0; i < 1000 && tools.childCount == 0; i++)
            {
                CNBGameToolsLauncher.Instance.LaunchFromNormalBrick(Vector2.zero);
            }
            // The plane catching the pickup removes it and starts exactly one booster type, found
            // as the only one with time remaining.
            tools.GetChild(0).SendMessage("OnCollisionEnter2D", new Collision2D(CNBGunCarriage.Instance.gameObject));
            Assert.Equal(0, tools.childCount);
            var boosters = CNBTimeLimitAdditionFunctionManager.Instance;
            var type = Enum.GetValues(typeof(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType)).Cast<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType>().Single(t => boosters.AdditionFunctionRemainSeconds(t) > 0);
            // The booster starts at 5 s with a value other than 1; 2.05 s of Gaming leave 3 s.
            Assert.Equal(5, boosters.AdditionFunctionRemainSeconds(type));
            Assert.NotEqual(1f, boosters.AdditionFunctionValue(type));
            TestEnv.Run(2.05f);
            Assert.Equal(3, boosters.AdditionFunctionRemainSeconds(type));
            // While paused, 2.05 s pass without taking time off, so 3 s remain.
            _gc.GamePause();
            TestEnv.Run(2.05f);
            Assert.Equal(3, boosters.AdditionFunctionRemainSeconds(type));
            _gc.GameResume();
            // After resuming, 3.05 s use up the rest, and the value returns to 1.
            TestEnv.Run(3.05f);
            Assert.Equal(0, boosters.AdditionFunctionRemainSeconds(type));
            Assert.Equal(1f, boosters.AdditionFunctionValue(type));
            for (int i = 0; i < 1000 && tools.childCount == 0; i++)
            {
                CNBGameToolsLauncher.Instance.LaunchFromNormalBrick(Vector2.zero);
            }
            // The new pickup's outside transform carries exactly one tween, the one started by its
            // own drop.
            Assert.Equal(1, tools.GetChild(0).GetComponent<CNBGameTool>().outside.transform.DOKill());

            // Picks the booster type that did not come from the pickup.
            var other = type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins ? CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Power : CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins;
            // Added with false, the booster gets 60 s; clearing the countdowns sets it to 0 as
            // well.
            boosters.AddAdditionFunctionTime(other, 1f, false);
            Assert.Equal(60, boosters.AdditionFunctionRemainSeconds(other));
            boosters.ClearAllAdditionFunctionCountDown();
            Assert.Equal(0, boosters.AdditionFunctionRemainSeconds(other));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>J6: the upgrade tables give cost and property by level; an upgrade asked for by notification spends the cost and raises the level.</summary>
        [Fact]
        public void UpgradeCosts()
        {
            Game();
            var upgrades = CNBUpgradeManager.Instance;
            // Starting values: speed costs 50 with property 10, power property is 1.0, and power
            // tops out at level 5.
            Assert.Equal((50, 10.0, 1.0, 5), (upgrades.CurSpeedCost(), upgrades.CurSpeedProperty(), upgrades.CurPowerProperty(), upgrades.GetPowerMaxLevel()));
            var item = EngineLoop.CreatePrefab("Prefabs/View/HomeView/CNBMainBottomUpgradeItem");
            TestEnv.Child(item, "UpgradeBg", typeof(Image), typeof(Button));
            foreach (var name in new[] {"TypeIcon", "CoinIcon"})
            {
                TestEnv.Child(item, name, typeof(Image));
            }
            foreach (var name in new[] {"CurPropertyValue", "CoinCost", "Title"})
            {
                TestEnv.Child(item, name, typeof(Text));
            }
            foreach (var name in new[] {"CoinView", "VideoView", "ItemContainer"})
            {
                TestEnv.Child(item, name);
            }
            item.AddComponent<CNBMainBottomUpgradeItem>();
            var root = new GameObject("Upgrade");
            // The container starts inactive while ItemContent is added, so its startup runs only
            // when it is activated, with the child already present.
            root.SetActive(false);
            TestEnv.Child(root, "ItemContent");
            root.AddComponent<CNBPlaneUpgradeContainer>();
            root.SetActive(true);
            EngineLoop.Tick(0.02f);
            // 120 coins cover the power cost read at call time, which is 50 here, leaving 70.
            CNBDataMananger.Instance.Coin = 120;
            NotificationCenter.DefaultCenter.PostNotification(null, "UpgradePlaneFunction", new System.Collections.Hashtable
            {
                {CNBPlaneUpgradeContainer.NotificationUpgradeType, CNBUpgradeManager.GameUpgradeType.fire_power},
                {CNBPlaneUpgradeContainer.NotificationUpgradePrice, upgrades.CurPowerCost()}
            });
            // Power reaches level 2, whose cost is 100 and whose property is 1.5, and the in-game
            // fire power follows it.
            Assert.Equal(70, CNBDataMananger.Instance.Coin);
            Assert.Equal(2, CNBGameData.Instance.CurPowerLevel);
            Assert.Equal((100, 1.5), (upgrades.CurPowerCost(), upgrades.CurPowerProperty()));
            Assert.Equal(1.5, CNBGameData.Instance.GetGamingCurFirePower(), 3);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
