/*
 * Runs plane mode's brick waves. Init resets counters, loads the level's bricks per wave and sets
 * colour thresholds; StartLaunch then drops wave 1 bricks from above the screen one at a time.
 * Each crash goes to AfterBigBricksCrash, which splits bricks larger than size 0 into smaller ones
 * and counts size-0 bricks. AfterSmallBricksCrash compares that count with a running total to
 * start waves 2 and 3, launch the boss once on boss levels, or declare victory. ClearScene sets a
 * flag that ends the spawning loop and despawns child objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CNBGame;
using EvveRix;
using FennoTro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CNBGameMode
{
    public class CNBPlaneMode : CNBGameModeBase
    {
        /// <summary>
        /// 1-based wave number, used as the key into _curAllBrickInfo; it only advances in
        /// AfterSmallBricksCrash, up to 3.
        /// </summary>
        public int CurrentWave = 1;

        //保存所关卡数据
        private Dictionary<int, List<CNBBrickBase.CNBBrickBaseInfo>> _curAllBrickInfo;

        private Vector2 screenSize;//screen size

        private bool _canLaunchBrick;//是否允许发射砖块
        
        /// <summary>
        /// Reset only in Init, so it is cumulative across waves and is compared with the equally
        /// cumulative _curBrickCount.
        /// </summary>
        private int _curBlastBrickCount;//当前波已经销毁的砖块数目
        
        /// <summary>
        /// Grows by each new wave's or the boss's small-brick count.
        /// </summary>
        private int _curBrickCount;//当前波砖块数目

        private bool _hasShowBoss;//是否显示过Boss砖块

        /// <summary>
        /// Cleared in StartLaunch and set in ClearScene; the wave loop checks it before each spawn.
        /// </summary>
        private bool _isGameOver;//是否当前模式已经结束

        private void Start()
        {
            // Read in Start; every spawn-position calculation depends on it.
            screenSize = CNBGameDataSetting.ScreenBorderSize;
        }

        public override void Init()
        {
            CurrentWave = 1;
            _hasShowBoss = false;
            _curBlastBrickCount = 0;
            MonoSingleton<CNBGameToolsLauncher>.Instance.InitRandomNum();
            Singleton<PNBLevelValueManager>.Instance.OnGameStart();
            _curAllBrickInfo = Singleton<PNBLevelValueManager>.Instance.GetCurLevelBrickInfo();
            _curBrickCount = Singleton<PNBLevelValueManager>.Instance.GetCurWaveSmallCount(CurrentWave);
            InitBrickColorList();
        }

        /// <summary>
        /// start game 砖块开始发射
        /// </summary>
        public override void StartLaunch()
        {
            _isGameOver = false;
            StartCoroutine(LaunchOneWaveFromTop(CurrentWave));
        }

        /// <summary>
        /// 复活之后调用的开始发射砖块
        /// </summary>
        public override void ReStartLaunch()
        {
        }

        /// <summary>
        /// stop game 砖块不再发射（不是销毁之前的砖块，只是不再发射新的砖块）
        /// </summary>
        public override void StopLaunch()
        {
        }

        /// <summary>
        /// 砖块销毁之后调用
        /// </summary>
        public override void AfterSmallBricksCrash()
        {
            // Fires before the wave is fully cleared. With a total of 20, the 18th destroyed brick
            // gives 18 > 17, so the next wave is announced while two bricks remain. The total
            // grows right after, so this branch does not fire again.
            if (CurrentWave < 3 && _curBlastBrickCount > _curBrickCount-3)//小于3波且当前波已消除
            {
                CurrentWave++;
                if (CurrentWave == 3)
                {
                    // The next wave is started by the callback handed to the tip view, not
                    // directly here.
                    WindowManager.ShowView("CNBGameTipView",10).
                        GetComponent<CNBGameTipView>().Init("WAVE 3/3", 3,
                            true
                            , () => { StartCoroutine(LaunchOneWaveFromTop(CurrentWave));});
                    
                }
                else if (CurrentWave == 2)
                {
                    WindowManager.ShowView("CNBGameTipView",10).GetComponent<CNBGameTipView>().Init("WAVE 2/3", 2, false, () => { StartCoroutine(LaunchOneWaveFromTop(CurrentWave)); });
                    
                }

                //当前波砖块总数
                _curBrickCount += Singleton<PNBLevelValueManager>.Instance.GetCurWaveSmallCount(CurrentWave);
            }
            else if(_curBlastBrickCount > _curBrickCount - 3 && Singleton<PNBLevelValueManager>.Instance.IsBossLevel && !_hasShowBoss )//如果前3波小砖块已销毁
            {
                LaunchBossBrick();
                _hasShowBoss = true;//只显示一次
                _curBrickCount += Singleton<PNBLevelValueManager>.Instance.GetBossBrickSmallBrickCount();
            }else if (_curBlastBrickCount == _curBrickCount && MonoSingleton<CNBBrickLauncher>.Instance.IsPlaneAboveAllBalls())//如果清除目标 
            {
                MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(CNBGameController.CNBGunCarriageInvincibleLayer);
                int animationTime = 2;
                WindowManager.ShowView("CNBGameTipView",10).GetComponent<CNBGameTipView>().Init("VICTORY", animationTime, false);
                // The same 2 s goes to the tip and to LevelUpGrade.
                MonoSingleton<CNBGameController>.Instance.LevelUpGrade(animationTime);
            }
        }

        #region calculate the position and speed of the brick before launching it

        /// <summary>
        /// call it before launch a brick
        /// </summary>
        /// <param name="baseInfo"></param>
        private void LaunchBrickCalculationPosition(CNBBrickBase.CNBBrickBaseInfo baseInfo)
        {
            var brickSizeConvert = PNBLevelValueManager.BrickSizeList[baseInfo.BrickSize];

            #region position

            // With a centred origin and a 1920-high screen, size 2 gives (1920 + 120) / 2 = 1020,
            // 60 above the top edge at 960.
            float yp = (screenSize.y + baseInfo.BrickSize * 60) / 2f;//初始化发射砖块的位置在屏幕可视范围上边缘的上方
            // x ranges either side of the centre by up to half of (width minus the converted size
            // minus 25). Width 1080 with a converted size of 200 gives at most 427.5.
            float xp = (screenSize.x - brickSizeConvert - 25) / 2f * (Random.Range(-1f, 1f));
            Vector2 initialPosition = new Vector2(xp, yp);

            #endregion position

            #region speed

            // Radians: -1.57 is straight down, shifted by a random-signed 0.05–0.55. The angle
            // stays between about -2.12 and -1.02, always downward, tilted left or right.
            var launchDegree = -1.57f +
                               (Random.Range(0f, 1f) > 0.5f ? 0.5f : -0.5f) * (Random.Range(0f, 1f) + 0.1f);//发射方向角度

            var initialSpeedScale = PNBLevelValueManager.BrickSizeSpeed[baseInfo.BrickSize];

            var cosf = Mathf.Cos(launchDegree);

            var sinf = Mathf.Sin(launchDegree);

            // Magnitude comes from the size's speed table; the angle sets the direction.
            Vector2 initialSpeed = new Vector2(initialSpeedScale * cosf, initialSpeedScale * sinf);

            #endregion

            LaunchBrick(baseInfo, initialPosition,initialSpeed);
        }

        /// <summary>
        /// 发射一块砖
        /// </summary>
        /// <param name="baseInfo">砖块信息</param>
        /// <param name="position">砖块出现的位置</param>
        /// <param name="speed">砖块出现的初速度</param>
        private void LaunchBrick(CNBBrickBase.CNBBrickBaseInfo baseInfo,Vector2 position,Vector2 speed)
        {
            // The pooled prefab is chosen by appending the brick type to the PlaneBrick prefix.
            var brick = TrashMan.spawn(CNBGameViewConst.PlaneBrick + baseInfo.BrickType,position);
            // worldPositionStays false, so the spawn coordinates are kept as local coordinates
            // under the launcher.
            brick.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.transform,false);
            brick.GetComponent<CNBPlaneBrick>().Launch(baseInfo,speed);
        }

        #endregion

        #region 发射砖块boss砖块

        private void LaunchBossBrick()
        {
            // The boss HP view warns first and takes the score's place.
            WindowManager.ShowView("CNBBossHPView", 10);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnBossShow);
            var baseInfo = Singleton<PNBLevelValueManager>.Instance.GetBossBrickInfo();//boss砖块信息
            //发射初始位置
            float yP = (screenSize.y + PNBLevelValueManager.BrickSizeList[baseInfo.BrickSize]) / 2f;//初始化发射砖块的位置在屏幕可视范围上边缘的上方
            Vector2 initialPosition = new Vector2(0, yP);

            //发送角度
            var launchDegree = -1.57f +
                               (Random.Range(0f, 1f) > 0.5f ? 0.5f : -0.5f) * (Random.Range(0f, 1f) + 0.1f);//发射方向角度
            //发射初始速度
            Vector2 initialSpeed = new Vector2(0, PNBLevelValueManager.BrickSizeSpeed[baseInfo.BrickSize]*Mathf.Sin(launchDegree));

            LaunchBrick(baseInfo, initialPosition,initialSpeed);
            // The HP bar replaces the warning when its 2 s sound ends.
            StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(2f, () => NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnBossRealShow)));
        }

        #endregion

        #region 发射随机砖块

        /// <summary>
        /// 发射一波砖块（砖块下落方式）
        /// </summary>
        /// <param name="wave">波数</param>
        private IEnumerator LaunchOneWaveFromTop(int wave)
        {
            var curWaveBricks = _curAllBrickInfo[wave];
            foreach (var brickBaseInfo in curWaveBricks)
            {
                // Checked between spawns so ClearScene ends the wave at the next brick.
                if (_isGameOver)
                {
                    break;
                }
                // Each brick gets a fresh info object, with BrickSizeNum filled from the size
                // table.
                LaunchBrickCalculationPosition(new CNBBrickBase.CNBBrickBaseInfo()
                {
                    BrickSize = brickBaseInfo.BrickSize,
                    BrickType = brickBaseInfo.BrickType,
                    InitialNumber = brickBaseInfo.InitialNumber,
                    BrickSizeNum = PNBLevelValueManager.BrickSizeList[brickBaseInfo.BrickSize]
                });
                // The delay is re-read from the manager for every brick.
                yield return new WaitForSeconds(Singleton<PNBLevelValueManager>.Instance.GetBrickDelay());
            }
        }

        #endregion

        #region 砖块销毁之后执行的代码。内部设计大砖块分裂成小砖块

        /// <param name="cnbBrick">当前销毁的砖块</param>
        public override void AfterBigBricksCrash(CNBBrickBase cnbBrick, Vector3 position,long attackIndex)
        {
            MonoSingleton<CNBGameBGAnimation>.Instance.ShakeBg();
            //当前砖块大小
            var brickSize = cnbBrick.CurBrickInfo.BrickSize;
            // Bricks above size 0 split into size-1 pieces and are not counted; only size-0
            // crashes advance wave progress.
            if (brickSize > 0)
            {
                //根据当前砖块类型分裂
                int splitCount = 2;
                // Type 16 splits into three pieces; every other type splits into two.
                if (cnbBrick.CurBrickInfo.BrickType == 16)
                {
                    splitCount = 3;
                }

                for (int i = 0; i < splitCount; i++)
                {
                    var degreeOffset = Random.Range(0f, 1f) + 0.1f;
                    // Even indices take the negative offset, so pieces alternate sides; three
                    // pieces put two on one side and one on the other.
                    degreeOffset = i % 2 == 0 ? -degreeOffset : degreeOffset;
                    var launchDegree = 1.57f + degreeOffset;//发射方向角度

                    // Uses the crashed brick's size index, not the smaller child's.
                    var initialSpeedScale = PNBLevelValueManager.BrickSizeSpeed[brickSize];

                    var cosf = Mathf.Cos(launchDegree);

                    var sinf = Mathf.Sin(launchDegree);

                    // The angle stays within 0.47–2.67 rad, so sin is positive. Pieces from a
                    // crash within 100 of the top edge are sent down, and others up. On a
                    // 1920-high screen the cutoff is y ≥ 860.
                    Vector2 initialSpeed = new Vector2(initialSpeedScale * cosf, position.y >= CNBGameDataSetting.ScreenBorderSize.y/2f - 100f?-initialSpeedScale * sinf:initialSpeedScale*sinf);

                    LaunchBrick(new CNBBrickBase.CNBBrickBaseInfo()
                    {
                        BrickSize = brickSize - 1,
                        BrickType = cnbBrick.CurBrickInfo.BrickType,
                        InitialNumber = cnbBrick.CurBrickInfo.InitialNumber / splitCount,
                        BrickSizeNum = PNBLevelValueManager.BrickSizeList[brickSize-1],
                        AttackIndex = attackIndex
                    },cnbBrick.transform.localPosition,initialSpeed);
                }
            }
            else
            {
                _curBlastBrickCount++;
                MonoSingleton<CNBGameCoinCollectionLauncher>.Instance.Launch(position);

                MonoSingleton<CNBGameToolsLauncher>.Instance.LaunchFromNormalBrick(position);
                // Called after the counter increment so the wave and victory checks see this
                // brick.
                AfterSmallBricksCrash();
            }

            // Runs for both branches, sized by the crashed brick.
            MonoSingleton<CNBBrickSplitLauncher>.Instance.LaunchBrickSplitEffect(position, cnbBrick.CurBrickInfo.BrickSize);
        }

        #endregion

        #region 清除场景 游戏结束时要清楚场景

        //游戏结束时要清空场景
        public override void ClearScene()
        {
            _isGameOver = true;
            // The count is taken once up front; each pass reads child 0 and zeroes its number
            // before despawning it.
            int childCount = transform.childCount;
            if (childCount > 0)
            {
                for (int i = 0; i < childCount; i++)
                {
                    var child = transform.GetChild(0).gameObject;
                    child.GetComponent<CNBBrickBase>()._curNumber = 0;
                    if (child != null)
                    {
                        TrashMan.despawn(child);
                    }
                }
            }
        }

        #endregion clearScene

        private void InitBrickColorList()
        {
            // An array is only created when none exists or it is empty; an existing one keeps its
            // length.
            if (MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit == null ||
                MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit.Length <= 0)
            {
                MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit =
                    new double[MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList.Count];
            }


            // Evenly spaced thresholds: a max of 900 with 3 colours gives 300, so the limits
            // become 300, 600 and 900.
            double limit = Singleton<PNBLevelValueManager>.Instance.GetBrickScoreMax(3) / MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList.Count;

            for (int i = 0; i < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit.Length; i++)
            {
                MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit[i] = limit * (i+1);
            }
        }

        
    }
}
