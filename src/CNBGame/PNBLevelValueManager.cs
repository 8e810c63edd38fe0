using System;
using System.Collections.Generic;
using System.Linq;
using CNBData;
using CNBGameModel;
using EvveRix;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CNBGame
{
    /// <summary>
    /// Brick values of the level being played (CNBGameController.CurrentGameLevel), set by
    /// OnGameStart. A table row holds from its Level on, so the last row covers all later levels.
    /// - Counts: the S, M, L and XL bricks (sizes 0 to 3) of CNBLevelBrickCountControllConfig,
    ///   dealt in turn to waves 1, 2 and 3.
    /// - Sizes: BrickSizeList is the row's Ssize, Msize, Lsize and XLsize of
    ///   CNBLevelBrickSizeControllConfig; BrickSizeSpeed the speeds of GetSinglePlaneBrickSpeedBySize.
    /// - Types: each brick takes a random one of the CNBPlaneBrickShowLevelConfig IDs shown by this
    ///   level; the boss takes the newest.
    /// - Numbers: a size s brick gets a random number from S(s+1)_P1 to S(s+1)_P2 of
    ///   CNBSingleBrickScoreLevelParameterConfig, times LevelParameter and the DegreeOfDifficulty
    ///   of the fail-times row, which also gives the launch delay.
    /// - Every fifth level is a boss level, as on the map; the boss is an XL brick at the XL top.
    /// </summary>
    public class PNBLevelValueManager : Singleton<PNBLevelValueManager>
    {
        public static int[] BrickSizeList;

        public static float[] BrickSizeSpeed = Enumerable.Range(0, 4).Select(size => (float) CNBGameDataSetting.GetSinglePlaneBrickSpeedBySize(size)).ToArray();

        private Dictionary<int, CNBLevelBrickCountControllModel> _brickCountConfig;
        private Dictionary<int, CNBLevelBrickSizeControllModel> _brickSizeConfig;
        private Dictionary<int, CNBPlaneBrickShowLevelConfigModel> _brickShowLevelConfig;

        private Dictionary<int, List<CNBBrickBase.CNBBrickBaseInfo>> _curLevelBrickInfo;
        private CNBBrickBase.CNBBrickBaseInfo _bossBrickInfo;
        private Vector2[] _brickScoreRange;
        private float _brickDelay;

        /// <summary>
        /// All damage the level takes: a brick is worn down once per split stage, so each counts
        /// its number times (size + 1).
        /// </summary>
        public double CurLevelTotalScore { get; private set; }

        public bool IsBossLevel
        {
            get { return MonoSingleton<CNBGameController>.Instance.CurrentGameLevel % 5 == 0; }
        }

        public void OnGameStart()
        {
            if (_brickCountConfig == null)
            {
                _brickCountConfig = CNBLevelBrickCountControllModel.GetLevelBrickCountControllModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBLevelBrickCountControllConfig"));
                _brickSizeConfig = CNBLevelBrickSizeControllModel.GetLevelBrickSizeControllModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBLevelBrickSizeControllConfig"));
                _brickShowLevelConfig = CNBPlaneBrickShowLevelConfigModel.GetPlaneBrickShowLevelConfigModel(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBPlaneBrickShowLevelConfig"));
            }
            int level = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel;
            int failTimes = MonoSingleton<CNBGameData>.Instance.CurLevelPlayGameFailTimes;
            var count = RowOfLevel(_brickCountConfig, level);
            var size = RowOfLevel(_brickSizeConfig, level);
            var score = RowOfLevel(CNBGameDataSetting.SingleBrickScoreStageLevelParameterCountConfig, level);
            var difficulty = CNBGameDataSetting.CurFailTimesLevelDifficultyDynamicChangeConfig.Find(model => failTimes >= model.MinFailTimes && failTimes <= model.MaxFailTimes);

            BrickSizeList = new[] {size.Ssize, size.Msize, size.Lsize, size.XLsize};
            float multiple = score.LevelParameter * difficulty.DegreeOfDifficulty;
            _brickScoreRange = new[] {new Vector2(score.S1_P1, score.S1_P2) * multiple, new Vector2(score.S2_P1, score.S2_P2) * multiple, new Vector2(score.S3_P1, score.S3_P2) * multiple, new Vector2(score.S4_P1, score.S4_P2) * multiple};
            _brickDelay = difficulty.BrickLaunchWaitForSecondsForLast;
            var types = _brickShowLevelConfig.Values.Where(model => model.ShowLevel <= level).OrderBy(model => model.ShowLevel).Select(model => model.ID).ToList();

            CurLevelTotalScore = 0;
            _curLevelBrickInfo = new Dictionary<int, List<CNBBrickBase.CNBBrickBaseInfo>>
            {
                {1, new List<CNBBrickBase.CNBBrickBaseInfo>()}, {2, new List<CNBBrickBase.CNBBrickBaseInfo>()}, {3, new List<CNBBrickBase.CNBBrickBaseInfo>()}
            };
            var counts = new[] {count.SmallBricksCount, count.MiddleBricksCount, count.LargeBricksCount, count.VeryLargeBricksCount};
            int index = 0;
            for (int brickSize = 0; brickSize < counts.Length; brickSize++)
            {
                for (int i = 0; i < counts[brickSize]; i++)
                {
                    _curLevelBrickInfo[index++ % 3 + 1].Add(NewBrick(brickSize, types[Random.Range(0, types.Count)], Random.Range(_brickScoreRange[brickSize].x, _brickScoreRange[brickSize].y)));
                }
            }
            _bossBrickInfo = IsBossLevel ? NewBrick(3, types[types.Count - 1], GetBrickScoreMax(3)) : null;
        }

        public Dictionary<int, List<CNBBrickBase.CNBBrickBaseInfo>> GetCurLevelBrickInfo()
        {
            return _curLevelBrickInfo;
        }

        public int GetCurWaveSmallCount(int wave)
        {
            return _curLevelBrickInfo[wave].Sum(info => SmallBrickCount(info));
        }

        public CNBBrickBase.CNBBrickBaseInfo GetBossBrickInfo()
        {
            return _bossBrickInfo;
        }

        public int GetBossBrickSmallBrickCount()
        {
            return SmallBrickCount(_bossBrickInfo);
        }

        public float GetBrickDelay()
        {
            return _brickDelay;
        }

        public double GetBrickScoreMax(int size)
        {
            return _brickScoreRange[size].y;
        }

        private CNBBrickBase.CNBBrickBaseInfo NewBrick(int size, int type, double number)
        {
            CurLevelTotalScore += number * (size + 1);
            return new CNBBrickBase.CNBBrickBaseInfo {BrickSize = size, BrickType = type, InitialNumber = number, BrickSizeNum = BrickSizeList[size]};
        }

        /// <summary>
        /// Size 0 bricks a brick ends as: CNBPlaneMode splits type 16 in three and others in two.
        /// </summary>
        private static int SmallBrickCount(CNBBrickBase.CNBBrickBaseInfo info)
        {
            return (int) Math.Pow(info.BrickType == 16 ? 3 : 2, info.BrickSize);
        }

        private static T RowOfLevel<T>(Dictionary<int, T> rows, int level)
        {
            return rows[rows.Keys.Where(key => key <= level).Max()];
        }
    }
}
