/*
 * Holds game-wide tuning values and the configuration tables the game reads, and narrows some
 * tables to the rows that apply to the current level and game mode. Init must run first. It works
 * out the screen size in design units, loads each table through the group manager's resource path,
 * fills the plane-mode prefab name set, and then calls PreLoadDataStartLevel. That step reads the
 * controller's current level and mode to build the coin and gem drop subsets and to pick the
 * result-reward row, which GetGameResultRewardMultipleByPercent later reads. The wave and size
 * lookups at the end depend on no stored state.
 */
using System;
using System.Collections.Generic;
using CNBData;
using CNBGame;
using CNBGameModel;
using CNBUtil;
using CNBWindow;
using UnityEngine;
using Random = System.Random;

namespace CNBGame
{
    /// <summary>
    /// CNB游戏配置表
    /// </summary>
    public static class CNBGameDataSetting
    {
        /// <summary>
        /// Shared tuning values for bullets, brick hits, pickups, revival and the guide; other
        /// classes read them directly, and as static readonly fields they can only be assigned
        /// here.
        /// </summary>
        public static readonly float BulletMoveUpSpeed = 80f;

        public static readonly float BulletMoveXTime = 0.2f;
        public static readonly float BaseBulletFirePower = 1;

        /// <summary>
        /// Screen size in design units: y is the design height and x is the screen width scaled by
        /// the same factor. Init sets it, so it stays (0, 0) until Init runs.
        /// </summary>
        public static Vector2 ScreenBorderSize;

        /// <summary>
        /// 单个小怪物之间的体积
        /// </summary>
        public static readonly float SmallScale = 0.97f;

        public static readonly float BigScale = 1.03f;

        public static readonly float BrickAllLifeAngleVelocity = 28;

        public static readonly float HitBrickChangeSizeTime = 0.03f;
        public static readonly float HitBrickChangeSize = 0.15f;

        /// <summary>
        /// Seconds a pickup lives before it starts to flash out; CNBGameTool multiplies it by 1000
        /// to compare against millisecond timestamps.
        /// </summary>
        public static readonly float CoinCollectionExitTime = 5;

        /// <summary>
        /// 每关掉落Gem几率的额外概率总和
        /// </summary>
        private static readonly float DropGemsAdditionProbability = 0.0001f;

        /*Revival Stage */
        public static readonly int MaxGameRevivalTimes = 1;
        public static readonly float AfterGameRevivalGunCarriageInvincibleTime = 4;

        public static readonly float AfterBrickHitGunCarriageColorTwinkleTime = 1.8f;
        public static readonly Color AfterBrickHitGunCarriageNormalColor = Color.white;
        public static readonly Color AfterBrickHitGunCarriageChangeColor = ColorUtil.HexToColor("#D73C41E1");

        /*Revival Stage */

        public static readonly int GuideLimitTimes = 2;
        public static readonly float GuideBrickGunCarriageTriggerDistance = 150f;
        public static readonly float ResultBonusTriggerPercent = 0.2f;

        /*single ball way*/
        internal static Dictionary<int, CNBSingleBrickScoreLevelParameterModel>
            SingleBrickScoreStageLevelParameterCountConfig;
        /*single ball way*/

        /*popodino way*/
        private static Dictionary<int, CNBSingleBrickScoreLevelParameterModel>
            PopodinoModeBrickScoreStageLevelParameterCountConfig;

        private static Dictionary<int, CNBPopodinoModeBrickArrangeModel> PopodinoModeBrickArrangeModelConfig;
        /*popodino way*/

        /*Bullets Brick Boss Configuration*/
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> DropCoinTypeConfig;

        /// <summary>
        /// Drop table used in Popodino mode; DropCoinTypeConfig serves every other mode, as chosen
        /// in FilterRequirementDropType.
        /// </summary>
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> PopodinoDropCoinTypeConfig;

        /*掉落的Coin类型的配置*/
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> MeetRequirementsDropCoinTypeModels;

        /*掉落的Gems类型的配置*/
        private static Dictionary<int, CNBBrickSplitDropCoinTypeModel> MeetRequirementsDropGemTypeModels;
        /*Bullets Brick Boss Configuration*/


        /*齿轮逻辑随着失败次数变化*/
        internal static List<CNBCurFailTimesLevelDifficultyDynamicChangeModel>
            CurFailTimesLevelDifficultyDynamicChangeConfig;
        /*齿轮逻辑随着失败次数变化*/

        /*KingOfGunsView*/
        private static List<CNBGameResultRewardMultipleTypeModel> GameResultRewardMultipleTypeConfig;

        /// <summary>
        /// The single reward-multiplier row matched to the current level by
        /// FilterRequirementGameResultMultiple; it stays null until some row matches.
        /// </summary>
        private static CNBGameResultRewardMultipleTypeModel MeetRequirementsGameResultRewardMultipleType;
        /*KingOfGunsView*/

        /*Plane Mode*/
        public static Dictionary<string, bool> PlaneModeBrickPrefabNames;
        /*Plane Mode*/

        public static void Init()
        {
            // Scales the real screen into design units by height. With a design height of 1920 on
            // a 1080 x 2340 screen, multiple is 2340 / 1920 = 1.21875 and the border size becomes
            // about (886.2, 1920).
            float multiple = Screen.height / WindowManager.GetDesignResolution().y;
            ScreenBorderSize =
                new Vector2(Screen.width / multiple, WindowManager.GetDesignResolution().y);

            // Each table is loaded from the path that the group manager's AdjustResourcePath
            // returns for its base name, and it replaces any table an earlier Init stored.
            SingleBrickScoreStageLevelParameterCountConfig =
                CNBSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBSingleBrickScoreLevelParameterConfig"));
            foreach (KeyValuePair<int, CNBSingleBrickScoreLevelParameterModel> pair in
                SingleBrickScoreStageLevelParameterCountConfig)
            {
            }

            PopodinoModeBrickScoreStageLevelParameterCountConfig =
                CNBSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBPopodinoModeBrickScoreStageLevelParameterConfig"));
            foreach (KeyValuePair<int, CNBSingleBrickScoreLevelParameterModel> pair in
                PopodinoModeBrickScoreStageLevelParameterCountConfig)
            {
            }

            PopodinoModeBrickArrangeModelConfig =
                CNBPopodinoModeBrickArrangeModel.GetCNBPopodinoModeBrickArrangeModelConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBPopodinoModeBrickArrangeModelConfig"));
            foreach (KeyValuePair<int, CNBPopodinoModeBrickArrangeModel> pair in
                PopodinoModeBrickArrangeModelConfig)
            {
            }

            DropCoinTypeConfig =
                CNBBrickSplitDropCoinTypeModel.GetBrickSplitDropCoinTypeConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBBrickSplitDropCoinTypeConfig"));
            foreach (KeyValuePair<int, CNBBrickSplitDropCoinTypeModel> pair in
                DropCoinTypeConfig)
            {
            }

            PopodinoDropCoinTypeConfig =
                CNBBrickSplitDropCoinTypeModel.GetBrickSplitDropCoinTypeConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBPopodinoSplitDropCoinTypeConfig"));
            foreach (KeyValuePair<int, CNBBrickSplitDropCoinTypeModel> pair in
                PopodinoDropCoinTypeConfig)
            {
            }

            CurFailTimesLevelDifficultyDynamicChangeConfig =
                CNBCurFailTimesLevelDifficultyDynamicChangeModel.GetCurFailTimesLevelDifficultyDynamicChangeConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBCurFailTimesLevelDifficultyDynamicChangeConfig"));

            GameResultRewardMultipleTypeConfig =
                CNBGameResultRewardMultipleTypeModel.GetGameResultRewardMultipleTypeConfig(
                    Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBGameResultRewardMultipleTypeConfig"));

            // A new set is built on each Init. Dictionary.Add throws on a repeated key, so the
            // sixteen PlaneBrick constants must all differ.
            PlaneModeBrickPrefabNames = new Dictionary<string, bool>();
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick1, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick2, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick3, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick4, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick5, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick6, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick7, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick8, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick9, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick10, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick11, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick12, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick13, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick14, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick15, true);
            PlaneModeBrickPrefabNames.Add(CNBGameViewConst.PlaneBrick16, true);

            // Runs last because the filters read the tables loaded above.
            PreLoadDataStartLevel();
        }

        /// <summary>
        /// Rebuilds the level-dependent subsets from the loaded tables, using the controller's
        /// current level and mode. The tables must already be loaded by Init; calling this again
        /// refilters them without reloading.
        /// </summary>
        public static void PreLoadDataStartLevel()
        {
            FilterRequirementDropType(ref MeetRequirementsDropCoinTypeModels, CNBGameCoinCollectionLauncher.DropType.Coin);
            FilterRequirementDropType(ref MeetRequirementsDropGemTypeModels, CNBGameCoinCollectionLauncher.DropType.Gem);
            FilterRequirementGameResultMultiple();
        }

        private static void FilterRequirementGameResultMultiple()
        {
            // Rows are checked in list order and each match overwrites the previous one, so with
            // overlapping ranges the last matching row wins. Bounds are inclusive, so LevelMin 1
            // and LevelMax 10 cover level 10. If no row matches, the field keeps whatever an
            // earlier call stored, which is null on the first call.
            GameResultRewardMultipleTypeConfig.ForEach(model =>
            {
                var curGameLevel = CNBGameController.Instance.CurrentGameLevel;
                if (curGameLevel >= model.LevelMin && curGameLevel <= model.LevelMax)
                {
                    MeetRequirementsGameResultRewardMultipleType = model;
                }
            });
        }

        /// <summary>
        /// The ref parameter lets the method allocate the target field on first use, then clear and
        /// reuse the same dictionary on later calls.
        /// </summary>
        private static void FilterRequirementDropType(ref Dictionary<int, CNBBrickSplitDropCoinTypeModel> requirementModels,
            CNBGameCoinCollectionLauncher.DropType type)
        {
            if (requirementModels == null)
            {
                requirementModels = new Dictionary<int, CNBBrickSplitDropCoinTypeModel>();
            }
            else
            {
                requirementModels.Clear();
            }

            Dictionary<int, CNBBrickSplitDropCoinTypeModel> configs;

            // Popodino mode draws from its own drop table; Cannon and any mode not listed fall
            // through to the default table.
            switch (CNBGameController.Instance.CurGameMode)
            {
                case CNBGameModeConfig.CNBGameModeType.Popodino:
                    configs = PopodinoDropCoinTypeConfig;
                    break;
                case CNBGameModeConfig.CNBGameModeType.Cannon:
                default:
                    configs = DropCoinTypeConfig;
                    break;
            }

            foreach (KeyValuePair<int, CNBBrickSplitDropCoinTypeModel> pair in
                configs)
            {
                CNBBrickSplitDropCoinTypeModel model = pair.Value;
                // A row qualifies when its drop type matches and its EffectiveCondition is at most
                // the current level. At level 5, a row with condition 3 is kept and a row with
                // condition 7 is left out. Rows are keyed by their own ID, so two qualifying rows
                // with the same ID make Add throw.
                if (model.DropType == type && model.EffectiveCondition <= CNBGameController.Instance.CurrentGameLevel)
                {
                    requirementModels.Add(model.ID, model);
                }
            }
        }

        /// <summary>
        /// 关卡结束时获得的钻石的倍数
        /// </summary>
        public static Vector2 GetGameResultRewardMultipleByPercent(bool hasLevelUp)
        {
            // x is the video multiple and y the diamond multiple. These defaults of 2 and 4 are
            // returned unchanged when no row matched the current level.
            float videoMultiple = 2;
            float userLastingTimeMultiple = 4;

            // When the switch for this case is off (game-over for a normal finish, level-up when
            // hasLevelUp is true), the row is ignored and the fixed pair (2, 4) is returned.
            if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.GameOverMultipleRewardSwitch && !hasLevelUp)
            {
                return new Vector2(2, 4);
            }

            if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.LevelUpMultipleRewardSwitch && hasLevelUp)
            {
                return new Vector2(2, 4);
            }

            CNBGameResultRewardMultipleTypeModel model = MeetRequirementsGameResultRewardMultipleType;
            if (model != null)
            {
                // A level-up takes the row's fixed level-up multiples; any other finish draws one
                // pair by weight below.
                if (hasLevelUp)
                {
                    videoMultiple = model.LevelUpVideoMultiple;
                    userLastingTimeMultiple = model.LevelUpDiamondMultiple;
                }

                if (!hasLevelUp)
                {
                    //获得权重机会的选项
                    Dictionary<string, float> chances = new Dictionary<string, float>();
                    string weightString = string.Empty;
                    //添加权重
                    for (int i = 0; i < model.Weight.Count; i++)
                    {
                        float weight = model.Weight[i];
                        // Weights are keyed by their index as a string, so Weight [0.5, 0.3, 0.2]
                        // gives the keys 0, 1 and 2.
                        chances.Add(i.ToString(), weight);
                        weightString += (weight + "-");
                    }

                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : weight -> " + weightString);

                    //获得抽取分类
                    string grab = CNBHitTarggetByWeightUtil.Grab(chances, "0");

                    Debug.Log("[GameDataSetting] GameResultRewardMultiple : grab -> " + grab);

                    //根据分类拿到数据
                    int grabId = int.Parse(grab);
                    videoMultiple = model.FailLevelUpVideoMultiple[grabId];
                    userLastingTimeMultiple = model.FailLevelUpDiamondMultiple[grabId];
                }
            }

            Vector2 multipleValue = new Vector2(videoMultiple, userLastingTimeMultiple);

            Debug.Log("[GameDataSetting] GameResultRewardMultiple : multiple value  -> " + multipleValue);

            return multipleValue;
        }

        /// <summary>
        /// 随机抽取小怪物序列
        /// </summary>
        public static int GetSinglePlanePartByWave(int wave)
        {
            //默认为第一层
            int number = 1;
            // Only waves 1 to 3 draw at random, and any other wave returns part 1. In each of
            // those waves part 1 is the most likely result.
            switch (wave)
            {
                //第一波
                case 1:
                    // Next(6) yields 0 to 5, so part 1 comes up 3 times in 6 and parts 2, 3 and 4
                    // once each.
                    int random = new Random().Next(6);
                    if (random >= 0 && random <= 2)
                    {
                        number = 1;
                    }
                    else if (random == 3)
                    {
                        number = 2;
                    }
                    else if (random == 4)
                    {
                        number = 3;
                    }
                    else if (random == 5)
                    {
                        number = 4;
                    }

                    break;
                //第二波
                case 2:
                    // Next(10) yields 0 to 9: part 1 has 5 chances in 10, part 2 has two, part 3
                    // has one and part 4 has two.
                    random = new Random().Next(10);
                    if (random >= 0 && random <= 4)
                    {
                        number = 1;
                    }
                    else if (random >= 5 && random <= 6)
                    {
                        number = 2;
                    }
                    else if (random == 7)
                    {
                        number = 3;
                    }
                    else if (random >= 8 && random <= 9)
                    {
                        number = 4;
                    }

                    break;
                //第三波
                case 3:
                    // Next(15) yields 0 to 14: part 1 has 10 chances in 15, part 2 has one, and
                    // parts 3 and 4 have two each.
                    random = new Random().Next(15);
                    if (random >= 0 && random <= 9)
                    {
                        number = 1;
                    }
                    else if (random == 10)
                    {
                        number = 2;
                    }
                    else if (random >= 11 && random <= 12)
                    {
                        number = 3;
                    }
                    else if (random >= 13 && random <= 14)
                    {
                        number = 4;
                    }

                    break;
            }

            return number;
        }

        /// <summary>
        /// 己方小怪物在建立时，飞行速度随着其等级而变化
        /// </summary>
        /// <param name="size"></param>
        public static int GetSinglePlaneBrickSpeedBySize(int size)
        {
            // Bigger sizes move slower: size 0 gives 15, 1 gives 12, 2 gives 8 and 3 gives 5. Any
            // size outside 0 to 3 keeps 25.
            int speed = 25;
            switch (size)
            {
                //小球
                case 0:
                    speed = 15;
                    break;
                //中球
                case 1:
                    speed = 12;
                    break;
                //大球
                case 2:
                    speed = 8;
                    break;
                //超大球
                case 3:
                    speed = 5;
                    break;
            }

            return speed;
        }

        /// <summary>
        /// Maps the gem drop IDs 101 to 104 to the matching DropGemType field of the stage model;
        /// any other ID yields 0.
        /// </summary>
        private static float GetDropGemTypeCurStageProbability(int id, CNBBrickSplitDropGemStageProbabilityModel model)
        {
            float probability = 0;

            switch (id)
            {
                case 101:
                    probability = model.DropGemType1;
                    break;
                case 102:
                    probability = model.DropGemType2;
                    break;
                case 103:
                    probability = model.DropGemType3;
                    break;
                case 104:
                    probability = model.DropGemType4;
                    break;
            }

            return probability;
        }
    }
}
