/*
 * Runs the life cycle of a game round as a singleton state machine. LoadGame attaches the game
 * view, and then GameStart, GameContinue (revive), GameContinueAfterLevelUpGrade and ResetGame
 * move CurGameStatus and re-initialise the launchers, gun carriage and per-round data. Every
 * status change goes through the CurGameStatus setter, which raises OnGameStatusChange and then
 * switches music and addition-function countdowns in OnCurStatusChange. GameOver chooses between a
 * revive offer and a final game over, and LevelUpGrade grants level progress. AddScore, AddCoin
 * and ChangeUpGradeProcess accumulate round totals that CanShowGameResultBonus and the
 * notification listeners read.
 */
using System;
using System.Collections;
using CNBData;
using EvveRix;
using CNBUtil;
using FennoTro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CNBGame
{
    public class CNBGameController : MonoSingleton<CNBGameController>
    {
        /// <summary>
        /// Raised with (old, new) before the backing field is updated, so a handler that reads
        /// CurGameStatus still sees the old status.
        /// </summary>
        public event Action<CNBGameStatus ,CNBGameStatus > OnGameStatusChange;
        public int CurrentGameLevel = 1;
        /// <summary>
        /// Hashtable key under which GameOver passes the number of revives used so far along with
        /// the OnGameContinue notification.
        /// </summary>
        public const string CNBRevivalTimes = "CNBRevivalTimes";
        /// <summary>
        /// Unity layer indices; LevelUpGrade moves the carriage onto CNBGunCarriageInvincibleLayer.
        /// Note that 16 and 17 are declared out of order.
        /// </summary>
        public static readonly int CNBBulletLayer = 8;
        public static readonly int CNBBrickLayer = 9;
        public static readonly int CNBBorderLayer = 10;
        public static readonly int CNBCollectionLayer = 11;
        public static readonly int CNBGunCarriageLayer = 12;
        public static readonly int CNBIsolateLayer = 13;
        public static readonly int CNBBrickInitialLayer = 14;
        public static readonly int CNBGunCarriageInvincibleLayer = 15;
        public static readonly int CNBTopBrickLayer = 17;
        public static readonly int CNBTopBorderLayer = 16;
        public static readonly int CNBCollisionBrickLayer = 18;
        public static readonly int CNBWingPlaneBulletLayer = 19;
        public static readonly int CNBWingPlaneBulletBorderLayer = 20;
        
        /// <summary>
        /// Charged by GameStart and GameContinueAfterLevelUpGrade and refunded by LevelUpGrade on a
        /// new level. For example, vitality 20 becomes 15 on start, returns to 20 after clearing a
        /// new level, and drops to 15 again on continuing.
        /// </summary>
        public const int PNBEachGameNeedEnergy = 5;
        
        private CNBGameStatus _curGameStatus;
        public CNBGameStatus CurGameStatus
        {
            get { return _curGameStatus; }
            set
            {
                // Assigning the current status again does nothing: no event fires and music and
                // countdowns are untouched. This is why GamePause and GameResume can set the
                // status without a guard.
                if (_curGameStatus != value)
                {
                    if (OnGameStatusChange != null)
                    {
                        OnGameStatusChange(_curGameStatus, value);
                    }
                    // The status is stored before OnCurStatusChange so that the switch reacts to
                    // the new status.
                    _curGameStatus = value;
                    OnCurStatusChange(value);    
                }
            }
        }
        
        /// <summary>
        /// Copied from CNBGameSetUp in LoadGame. Popodino mode skips the brick launcher Init, and
        /// Plane mode re-shows the carriage on revive.
        /// </summary>
        public CNBGameModeConfig.CNBGameModeType CurGameMode;
        
        [HideInInspector]
        public double CurScore;
        
        [HideInInspector]
        public int CurDiamond;
        
        /// <summary>
        /// Snapshot of both wing planes' power and special properties, taken once in GameStart;
        /// neither a revive nor a level continue refreshes them.
        /// </summary>
        public double LeftWPInGamePower;
        public float LeftWPInGameSpecial;
        public double RightWPInGamePower;
        public float RightWPInGameSpecial;

        /// <summary>
        /// Fraction of the level's total score dealt so far. For example, 250 dealt against a
        /// CurLevelTotalScore of 1000 adds 0.25. It is reset to 0 on round start and on level
        /// continue.
        /// </summary>
        [HideInInspector] public float CurUpGradeProcess;

        /// <summary>
        /// Revives used in this round, reset only by ResetGameData and compared against
        /// MaxGameRevivalTimes in GameOver.
        /// </summary>
        private int _curRevivalTimes;
        /// <summary>
        /// Levels cleared since the last ResetGame; it is not touched by GameStart.
        /// </summary>
        private int _curLevelUpTimes;
        /// <summary>
        /// Coins collected in the current level, cleared on round start and on level continue.
        /// </summary>
        private int _curLevelCoin;

        /// <summary>
        /// Gaming music plays at 0.6 while Gaming, stops on Idle, and drops to 0.2 in every other
        /// status.
        /// </summary>
        private const float GamingBgAudioVolume = 0.6f;
        private const float GamingBgReduceVolume = 0.2f;
        
        public const float MainBgAudioVolume = 0.6f;
        public const float MainBgReduceVolume = 0.2f;

        private int MaxGameRevivalTimes
        {
            get { return CNBGameDataSetting.MaxGameRevivalTimes; }
        }

        /// <summary>
        /// Assigns the singleton instance directly, so Instance refers to this component once it
        /// has awoken.
        /// </summary>
        private void Awake()
        {
            instance = this;
        }

        public void LoadGame()
        {
            AssetUtils.AddViewByPrefab(AssetUtils.GetView("CNBGameView"), gameObject);

            CurGameMode = CNBGameSetUp.Instance.CurGameMode;
            // The main track plays until GameStart stops it, after which the switch to Gaming
            // starts the gaming track.
            HQSound.PlayMusic("CNBMainBgAudio", MainBgAudioVolume, true);
        }

        public void ResetGame()
        {
            // Ignored during play. Otherwise it sets Idle first, so bricks despawned by ClearScene
            // below are ignored by BinOnDespawnedEvent.
            if (CurGameStatus != CNBGameStatus.Gaming)
            {
                HQSound.PlayMusic("CNBMainBgAudio", MainBgAudioVolume, true);
                
                CurGameStatus = CNBGameStatus.Idle;
                
                CNBBrickLauncher.Instance.ClearScene();
                CNBTimeLimitAdditionFunctionManager.Instance.ClearAllAdditionFunctionCountDown();
                CNBGameToolsLauncher.Instance.ClearScene();
                CNBGunCarriage.Instance.Init();
                // Puts the carriage back at x = 0 at its original height.
                CNBGunCarriage.Instance.MoveGunCarriage(0 , CNBGunCarriage.Instance.oPosition.y , false , true);
                // Each transition in this class sets Time.timeScale back to 1, so a round never
                // resumes slowed or frozen.
                Time.timeScale = 1;
                _curLevelUpTimes = 0;

                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnResetGame);
            }
        }

        /// <summary>
        /// Starting a round charges PNBEachGameNeedEnergy vitality; the charge comes last, after the
        /// round is set up and OnGameStart is posted. The status guard
        /// means a second call while already Gaming charges nothing.
        /// </summary>
        internal void GameStart()
        {
            if (CurGameStatus != CNBGameStatus.Gaming)
            {
                CNBDataMananger.Instance.HasFirstEnterGame = true;
                HQSound.StopAudio("CNBMainBgAudio");
                
                // Setting Gaming starts the countdowns and gaming music through OnCurStatusChange
                // before the round data is reset below.
                CurGameStatus = CNBGameStatus.Gaming;
                
                LeftWPInGamePower = PNBWingPlaneManager.Instance.GetPowerProperty(PNBWingPlaneManager.Instance.LeftWingPlaneId);
                LeftWPInGameSpecial = PNBWingPlaneManager.Instance.GetSpecialProperty(PNBWingPlaneManager.Instance.LeftWingPlaneId);
                RightWPInGamePower = PNBWingPlaneManager.Instance.GetPowerProperty(PNBWingPlaneManager.Instance.RightWingPlaneId);
                RightWPInGameSpecial = PNBWingPlaneManager.Instance.GetSpecialProperty(PNBWingPlaneManager.Instance.RightWingPlaneId);
	            
                // Analytics and play counters run 0.1 to 0.6 s later through coroutines on this
                // component, so they are not part of the synchronous setup.
                StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
                {
                    CNBEventLgger.CNBXiCustionTrackHelper.Instance.TrackStartLevel(CNBEventLgger.CNBGameType.normal);
                }, 0.5f));
                
                StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
		        {
					EventLogger.Instance.LogEvent("play_game", "action", "start");

					EventLogger.Instance.OnStartGameLevel("cnb_level_" + CurrentGameLevel);
			        
					EventLogger.Instance.LogEvent("play_game_details", "background", CNBDataMananger.Instance.CurrentMapSkinID.ToString());
					EventLogger.Instance.LogEvent("play_game_details", "cannon", CNBDataMananger.Instance.CurrentCannonSkinID.ToString());
					EventLogger.Instance.LogEvent("play_game_details", "bullet", CNBDataMananger.Instance.CurrentBulletSkinID.ToString());	
		        }, 0.6f));
	            
	            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
	            {
		            CNBDataMananger.Instance.PlayGames++;
		            CNBDataMananger.Instance.CurDayPlayGames++;
		            CNBDailyFunctionDataManager.Instance.DailyPlayTimes++;
	            }, 0.1f));
	         
                Time.timeScale = 1;
                // ResetGameData must run before StartLaunch so that bricks are launched from
                // freshly initialised launchers with the score at zero.
                ResetGameData();
                CNBBrickLauncher.Instance.StartLaunch();
                CNBBulletLauncher.Instance.CurRealFireSpeed = 0;
		        
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameStart);
                
                CNBDataMananger.Instance.Vitality -= PNBEachGameNeedEnergy;
            }
        }

        internal void GameContinue()
        {
            // Revive path out of the Wait status left by GameOver. Each call adds one revive; with
            // a cap of 2, the third death ends the game even if a video is ready.
            if (CurGameStatus != CNBGameStatus.Gaming)
            {
                CurGameStatus = CNBGameStatus.Gaming;
		        
		        EventLogger.Instance.LogEvent("video_revive", "action", "revive");
		        EventLogger.Instance.OnGameUse("video_revive", 1, 0);
		        
                _curRevivalTimes += 1;

                Time.timeScale = 1;
                CNBBulletLauncher.Instance.Init();
                if (CurGameMode == CNBGameModeConfig.CNBGameModeType.Plane)
                {
                    CNBGunCarriage.Instance.Show(true);
                }
                // The carriage is made invincible after reviving, and the brick flow restarts
                // through ReStartLaunch.
                CNBGunCarriage.Instance.Invincible();
                CNBBrickLauncher.Instance.ReStartLaunch();
            }
        }

        /// <summary>
        /// Continuing to the next level charges PNBEachGameNeedEnergy again and resets level coins and
        /// progress, but keeps the score and revive count.
        /// </summary>
        internal void GameContinueAfterLevelUpGrade()
        {
            if (CurGameStatus != CNBGameStatus.Gaming)
            {
                // Posted while the status is not yet Gaming, so listeners still see the old
                // status.
                NotificationCenter.DefaultCenter.PostNotification(this ,CNBGameNotificationConst.OnGameContinueAfterLevelUp);
                
                CurGameStatus = CNBGameStatus.Gaming;
		        
		        EventLogger.Instance.OnStartGameLevel("cnb_level_" + CurrentGameLevel);
                CNBEventLgger.CNBXiCustionTrackHelper.Instance.TrackStartLevel(CNBEventLgger.CNBGameType.normal);
                
                Time.timeScale = 1;
                CNBGameDataSetting.PreLoadDataStartLevel();
                CNBGunCarriage.Instance.Init();
                
                // Popodino mode keeps its brick launcher state; other modes re-initialise it
                // before StartLaunch below.
                if (CurGameMode != CNBGameModeConfig.CNBGameModeType.Popodino)
                {
                    CNBBrickLauncher.Instance.Init();
                }
                CNBBulletLauncher.Instance.Init();
                CNBGameCoinCollectionLauncher.Instance.Init();
                
                CNBGameToolsLauncher.Instance.Init();
                
                CNBBrickLauncher.Instance.StartLaunch();

                // Score and _curRevivalTimes are left alone here, so the score carries over and
                // revives stay capped per round.
                _curLevelCoin = 0;
                CurUpGradeProcess = 0;
                CNBDataMananger.Instance.Vitality -= PNBEachGameNeedEnergy;
            }
        }

        /// <summary>
        /// Callable from any status. Wait stops the countdowns and lowers the gaming music, and
        /// repeating the call is a no-op through the setter.
        /// </summary>
        internal void GamePause()
        {
            CurGameStatus = CNBGameStatus.Wait;
        }

        /// <summary>
        /// Sets Gaming from any status, which restarts the countdowns and the gaming track.
        /// </summary>
        internal void GameResume()
        {
            CurGameStatus = CNBGameStatus.Gaming;
        }

        internal void GameOver(bool needRevival = true)
        {
            // A revive is offered only when requested, while under the cap, and when either a
            // rewarded video is ready or diamonds cover continueDiamondCost. Otherwise the round
            // ends for good.
            if (needRevival && _curRevivalTimes < MaxGameRevivalTimes && (GiftVideoAds.GiftVideoAdsHelper.Instance.IsVideoReady() || CNBDataMananger.Instance.Diamond >= CNBDataMananger.Instance.continueDiamondCost))
            {
                // Wait rather than GameOver keeps the round resumable through GameContinue.
                // Listeners get the revive count so far under CNBRevivalTimes.
                CurGameStatus = CNBGameStatus.Wait;
                CNBBrickLauncher.Instance.StopLaunch();
                
                GotoGameOverUI();
	            
                Hashtable hashtable = new Hashtable
                {
                    {CNBRevivalTimes, _curRevivalTimes}
                };
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameContinue, hashtable);
            }
            else
            {
                // Final end: the carriage explodes at once, while OnGameOver is posted 1 s later.
                CurGameStatus = CNBGameStatus.GameOver;
                CNBGunCarriage.Instance.LaunchPlaneBoomEffect();
                CNBBrickLauncher.Instance.StopLaunch();

                GotoGameOverUI();
                
                StartCoroutine(CNBCoroutineUtil.DelayAction(1f, () =>
                {
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameOver);
                }));
                
                PNBWingPlaneBulletLauncher.Instance.ClearSence();
            }
        }

        /// <summary>
        /// Shared by both GameOver branches: restores normal time and resets the carriage to its
        /// normal colour.
        /// </summary>
        private void GotoGameOverUI()
        {
            Time.timeScale = 1;
            CNBGunCarriage.Instance.ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
        }
        
        /// <summary>
        /// On the first round the coin and tools launchers are not re-initialised and AddScore(0)
        /// is skipped, so no score notification is posted. Later rounds do both.
        /// </summary>
        private bool firstStart = true;

        private void ResetGameData()
        {
            // Level data is preloaded before any launcher Init that follows.
            CNBGameDataSetting.PreLoadDataStartLevel();
	        
            if (!firstStart)
            {
                CNBGameCoinCollectionLauncher.Instance.Init();
                CNBGameToolsLauncher.Instance.Init();
            }
            if (CurGameMode != CNBGameModeConfig.CNBGameModeType.Popodino)
            {
                CNBBrickLauncher.Instance.Init();
            }
            CNBGunCarriage.Instance.Init();
            CNBBulletLauncher.Instance.Init();
            _curLevelCoin = 0;
            CurScore = 0;
            if (!firstStart)
            {
                // A zero delta only posts OnGamingScoreChange so score displays show the reset.
                AddScore(0);
            }
            CurUpGradeProcess = 0;
            _curRevivalTimes = 0;
            firstStart = false;
        }

        public void LevelUpGrade(float animationTime)
        {
            // Only runs from Gaming. Switching to UpGrade straight away makes a second call in the
            // same level return early.
            if (CurGameStatus != CNBGameStatus.Gaming)
            {
                return;
            }
            
            CurGameStatus = CNBGameStatus.UpGrade;
            CNBGameData.Instance.CurLevelPlayGameFailTimes = 0;
            
            CNBGunCarriage.Instance.ChangeLayer(CNBGunCarriageInvincibleLayer);
            // After animationTime the carriage animates to the top, then the score and boss views
            // close and the result view opens.
            StartCoroutine(CNBCoroutineUtil.DelayAction(animationTime, () =>
            {
                CNBGunCarriage.Instance.AnimToTop(() =>
                {
                    WindowManager.CloseView("CNBScoreView");
                    WindowManager.CloseWindow("CNBBossHPView");
                    WindowManager.ShowView("CNBLevelUpResultView");
                });
            }));
            // Progress and the PNBEachGameNeedEnergy refund are granted only when the level just cleared is
            // the highest one reached, so replaying an earlier level gives neither.
            if (IsNewLevel())
            {
                CNBGameData.Instance.GameLevel += 1;
                CNBDataMananger.Instance.Vitality += PNBEachGameNeedEnergy;
            }
            // Counted for every cleared level, replays included.
            CNBDailyFunctionDataManager.Instance.DailyCompleteLevels += 1;
            _curLevelUpTimes += 1;
	        
            EventLogger.Instance.LogEvent("play_game", "action", "finish");
            EventLogger.Instance.OnFinishGameLevel("cnb_level_" + CurrentGameLevel);
            // Reports GameLevel after any increment above.
            EventLogger.Instance.SetUserLevel(CNBGameData.Instance.GameLevel);	
            EventLogger.Instance.calEvent("score", "level", CurrentGameLevel.ToString(), (int) CurScore, null);
            
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnLevelUpGrade);
        }

        public void AddScore(double delta)
        {
            // Every call posts OnGamingScoreChange, even with a zero delta.
            CurScore += delta;
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGamingScoreChange);
        }

        public void AddCoin(int coin)
        {
            _curLevelCoin += coin;
        }
        
        public void ChangeUpGradeProcess(double dealtCount)
        {
            // The value is not capped at 1; listeners read the new value after the notification.
            CurUpGradeProcess += (float) (dealtCount / PNBLevelValueManager.Instance.CurLevelTotalScore);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUpGradeProcessChange);
        }

        public int CurCoin
        {
            get { return _curLevelCoin; }
        }

        public IEnumerator TargetColorTwinkle(Graphic target, Color changeColor, float duration = 0.18f, int loop = 5)
        {
            // Alternates between changeColor and white, holding each for duration seconds. With
            // the defaults one loop lasts 0.36 s and five loops last 1.8 s. SetUpdate(true) runs
            // the sequence on unscaled time.
            var tweener = DOTween.Sequence().Append(target.DOColor(changeColor, 0)).AppendInterval(duration)
                .Append(target.DOColor(Color.white, 0)).AppendInterval(duration).SetLoops(loop).SetUpdate(true).SetAutoKill();

            // The flashing stops after AfterBrickHitGunCarriageColorTwinkleTime of real time. If
            // the loops finish first, the target stays white until the normal colour is set below.
            yield return new WaitForSecondsRealtime(CNBGameDataSetting.AfterBrickHitGunCarriageColorTwinkleTime);
            
            tweener.Kill();
            target.DOColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, 0).SetAutoKill();
        }

        public bool CanShowGameResultBonus()
        {
            // Needs coins this level plus either enough progress or a level cleared since
            // ResetGame. For example, progress 0.4 against a trigger of 0.5 with no level-ups
            // gives false even with coins.
            return (CurUpGradeProcess >= CNBGameDataSetting.ResultBonusTriggerPercent ||
                          _curLevelUpTimes > 0) && _curLevelCoin > 0;
        }

        /// <summary>
        /// Hooks the despawn event of every pool bin whose prefab name is a plane-mode brick. Each
        /// call adds another subscription per bin, so calls should be paired with RemoveEvent.
        /// </summary>
        public void RegisterEvent()
        {
            if (TrashMan.instance != null)
            {
                TrashMan.instance.recycleBinCollection.ForEach(bin =>
                {
                    if (CNBGameDataSetting.PlaneModeBrickPrefabNames.ContainsKey(bin.prefab.name))
                    {
                        bin.onDespawnedEvent += BinOnDespawnedEvent;
                    }
                });
            }
        }

        public void RemoveEvent()
        {
            if (TrashMan.instance != null)
            {
                TrashMan.instance.recycleBinCollection.ForEach(bin =>
                {
                    if (CNBGameDataSetting.PlaneModeBrickPrefabNames.ContainsKey(bin.prefab.name))
                    {
                        bin.onDespawnedEvent -= BinOnDespawnedEvent;
                    }
                });
            }
        }

        /// <summary>
        /// Reacts only while Gaming or Guide. The position is the anchoredPosition for UI bricks
        /// and the localPosition otherwise, and is passed with the brick's attack index to
        /// AfterBigBricksCrash.
        /// </summary>
        private void BinOnDespawnedEvent(GameObject brick)
        {
            lock (new object())
            {
                if (CurGameStatus == CNBGameStatus.Gaming || CurGameStatus == CNBGameStatus.Guide)
                {
                    Vector3 brickPosition;
                    var brickRect = brick.transform as RectTransform;
                    if (brickRect != null)
                    {
                        brickPosition = brickRect.anchoredPosition;
                    }
                    else
                    {
                        brickPosition = brick.transform.localPosition;
                    }
                    var brickBase = brick.GetComponent<CNBBrickBase>();
                    if (brickBase != null)
                    {
		                EventLogger.Instance.LogEvent("ball_blast", "size", brickBase.CurBrickInfo.BrickSize.ToString());
                        CNBBrickLauncher.Instance.AfterBigBricksCrash(brickBase, brickPosition,
                            brickBase.CurBrickInfo.AttackIndex);
                    }
                }
            }
        }

        #region 游戏状态改变

        private void OnCurStatusChange(CNBGameStatus value)
        {
            // Gaming starts the countdowns and music, Idle only stops the music, and every other
            // status stops the countdowns and lowers the gaming volume.
            switch (value)
            {
                case CNBGameStatus.Gaming:
                    CNBTimeLimitAdditionFunctionManager.Instance.StartAllAdditionFunctionCountDown();
                    HQSound.PlayMusic("CNBGamingAudio", GamingBgAudioVolume, true);
                    break;
                case CNBGameStatus.Idle:
                    HQSound.StopAudio("CNBGamingAudio");
                    break;
                default:
                    CNBTimeLimitAdditionFunctionManager.Instance.StopAllAdditionFunctionCountDown();
                    HQSound.SetSingleAudioVolume("CNBGamingAudio", GamingBgReduceVolume);
                    break;
            }
        }

        #endregion

        public bool IsNewLevel()
        {
            // True when the level being played is the highest reached. LevelUpGrade increments
            // GameLevel, so a later check in the same level returns false.
            return CurrentGameLevel == CNBGameData.Instance.GameLevel;
        }
    }
}
