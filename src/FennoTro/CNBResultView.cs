/*
 * Runs the game-over dialog. Start logs the failure, raises the saved fail count, fills in score,
 * best score, level and the coin reward, and keeps both reward buttons disabled until the dialog
 * has faded in. The normal button collects the base coins. The double button collects the
 * multiplied amount, after a rewarded video when one is ready. Collecting, going to the main map
 * or restarting all pass through the result-ad check and the transition mask before this view is
 * closed. OnDestroy then reports in-game and collected amounts, using _afterGameCollections, which
 * collecting fills.
 */
using DG.Tweening;
using CNBEventLgger;
using CNBGame;
using CNBUtil;
using CNBData;
using EvveRix;
using CNBWindow;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FennoTro
{
    public class CNBResultView : MonoBehaviour
    {
        /// <summary>
        /// Collects _showOriginCoinNum without a video.
        /// </summary>
        [SerializeField] private Button normalBtn;
        /// <summary>
        /// Collects _showMultipleCoinNum, usually after a rewarded video; see DoubleButtonClicked.
        /// </summary>
        [SerializeField] private Button doubleBtn;
        [SerializeField] private Text curScore;
        [SerializeField] private Text bestScore;
        [SerializeField] private GameObject bonusContainer;
        [SerializeField] private GameObject bossIcon;
        [SerializeField] private Text curLevel;
        /// <summary>
        /// Its width is the unfilled share of upgrade progress, out of 744 units.
        /// </summary>
        [SerializeField] private RectTransform process;
        [SerializeField] private GameObject _rewardBtns;
        [SerializeField] private GameObject _bottomObj;
        [SerializeField] private GameObject _tipTextObj;

        private int _showOriginCoinNum;//三倍奖励之前的金币数
        private int _showMultipleCoinNum;//三倍奖励的金币数
        private Vector2 _showBonusMultiple;//展示的奖励倍数

        [SerializeField] private Text baseCoins;
        [SerializeField] private Text multiple;
        [SerializeField] private Text multipleCoins;
        [SerializeField] private Transform videoBtnContainer;

        void Start()
        {
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "level", MonoSingleton<CNBGameController>.Instance.CurrentGameLevel.ToString());
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "progress", ((int)(MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess * 100)).ToString());
            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "show");
            
            Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "fail");
            Singleton<EventLogger>.Instance.OnFailGameLevel("cnb_level_" + MonoSingleton<CNBGameController>.Instance.CurrentGameLevel);
            //metric score event
            Singleton<EventLogger>.Instance.calEvent("score", "level", MonoSingleton<CNBGameController>.Instance.CurrentGameLevel.ToString(), (int)MonoSingleton<CNBGameController>.Instance.CurScore);
            
            // The saved per-level fail count is raised once each time this view starts.
            MonoSingleton<CNBGameData>.Instance.CurLevelPlayGameFailTimes++;
            
            // RefreshUI must run before the listeners are used, because it computes the coin
            // amounts the button lambdas read.
            RefreshUI();
            normalBtn.onClick.AddListener(() =>
            {
                AfterClickGetCoins(_showOriginCoinNum, normalBtn.transform);
            });
            doubleBtn.onClick.AddListener(() =>
            {
                DoubleButtonClicked();
            });
            // DOFade(0, 1).From() fades the canvas in from transparent over 1 s. The buttons are
            // enabled only when that tween completes, so no reward can be taken mid-fade.
            normalBtn.interactable = false;
            doubleBtn.interactable = false;
            GetComponent<CanvasGroup>().DOFade(0, 1).From().OnComplete(() =>
            {
                normalBtn.interactable = true;
                doubleBtn.interactable = true;
            });
                

            // Progress is capped at 1 and inverted. Progress 0.25 gives a width of 0.75 * 744 =
            // 558, tweened over 1 s, and progress of 1 or more gives width 0.
            float width = MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess;
            width = width >= 1? 1 : width;
            width = 1 - width;
            process.DOSizeDelta(new Vector2(width * 744, 36), 1);
            SetBottomBtns();
        }

        private void RefreshUI()
        {
            // The current score becomes the saved best score only when it is strictly higher. In
            // that case "New Record!" is shown and the first child of the best-score text is
            // hidden.
            double best = MonoSingleton<CNBGameController>.Instance.CurScore;
            curScore.text = CNBDataMananger.DoubleNumberFormat(MonoSingleton<CNBGameController>.Instance.CurScore);
            if (best > MonoSingleton<CNBGameData>.Instance.BestScore)
            {
                MonoSingleton<CNBGameData>.Instance.BestScore = best;
                bestScore.text = "New Record!";
                bestScore.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                bestScore.text = CNBDataMananger.DoubleNumberFormat(MonoSingleton<CNBGameData>.Instance.BestScore);
            }
            
            if (MonoSingleton<CNBGameController>.Instance.CanShowGameResultBonus())
            {
                bonusContainer.SetActive(true);
            }
            else
            {
                bonusContainer.SetActive(false);
            }
            
            curLevel.text = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel.ToString();
            // The boss icon shows on every fifth level, for example 5, 10 and 15.
            bossIcon.SetActive(MonoSingleton<CNBGameController>.Instance.CurrentGameLevel % 5 == 0);

            // Must run before the check below, which reads _showOriginCoinNum.
            AdjustMultipleShow();

            // Adds the flash effect under the video button container, centred at 620 by 160. A new
            // copy is added each time RefreshUI runs.
            RectTransform flashObj = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation", correctShader: true), videoBtnContainer).GetComponent<RectTransform>();
            flashObj.anchorMin = new Vector2(0.5f, 0.5f);
            flashObj.anchorMax = new Vector2(0.5f, 0.5f);
            flashObj.sizeDelta = new Vector2(620, 160);

            // When no coin reward is shown, the reward buttons and the tip are hidden and only the
            // bottom navigation remains.
            if (_showOriginCoinNum < 1)
            {
                HideBtnsAndTip();
            }
        }

        //调整金额展示
        void AdjustMultipleShow()
        {
            // rewardConfig.x is the multiple passed to the show manager, and rewardConfig.y is
            // kept unchanged in _showBonusMultiple.y.
            Vector2 rewardConfig = CNBGameDataSetting.GetGameResultRewardMultipleByPercent(false);
            _showOriginCoinNum = Singleton<CNBMultipleShowManager>.Instance.AdjustMultipleRewardShow(MonoSingleton<CNBGameController>.Instance.CurCoin,
                rewardConfig.x);//rewardConfig.x 是输入的reward倍数 也是初始metrics reward倍数
            int showMultiple = Singleton<CNBMultipleShowManager>.Instance.GetMultipleShow(rewardConfig.x);
            // The doubled amount is the shown base times the displayed multiple: a base of 40 with
            // a multiple of 3 shows 120.
            _showMultipleCoinNum = _showOriginCoinNum * showMultiple;
            _showBonusMultiple = new Vector2(showMultiple, rewardConfig.y);//记录展示的倍数以及留存的值

            baseCoins.text = CNBDataMananger.NumberFormat(_showOriginCoinNum);
            multiple.text = "x" + _showBonusMultiple.x;
            multipleCoins.text = CNBDataMananger.NumberFormat(_showMultipleCoinNum);
        }

        private void AfterClickRestart()
        {
            Singleton<CNBADShowManager>.Instance.CheckResultAd(() =>
            {
                // If there is not enough vitality for one more game, the energy store opens above
                // the dialog at sorting order 24 and this view stays open.
                if (Singleton<CNBDataMananger>.Instance.Vitality < CNBGameController.PNBEachGameNeedEnergy)
                {
                    GameObject view = Singleton<CNBTopWindow>.Instance.ShowView("PNBEnergyStoreView");
                    view.GetComponent<Canvas>().overrideSorting = true;
                    view.GetComponent<Canvas>().sortingOrder = 24;
                }
                else
                {
                    // The game is reset before the transition. The result view, the
                    // WindowManagerV2 view with id 6, the new game and the score view are all
                    // switched inside the transition callback.
                    MonoSingleton<CNBGameController>.Instance.ResetGame();
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                    {
                        WindowManager.CloseView("CNBGameResultView");
                        WindowManagerV2.CloseView(6);
                        MonoSingleton<CNBGameController>.Instance.GameStart();
                        WindowManager.ShowView("CNBScoreView", 10);
                    });
                }
            });
        }

        private void SetBottomBtns()
        {
            PNBResultBottom bottomCom = _bottomObj.GetComponent<PNBResultBottom>();
            // Going to the main map passes through the result-ad check, then closes this view
            // inside the transition.
            bottomCom.OnGoToMain = () =>
            {
                Singleton<CNBADShowManager>.Instance.CheckResultAd(() =>
                {
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                    {
                        PNBViewMap.PNBMapView.OnBackToMain();
                        WindowManager.CloseView("CNBGameResultView");
                    });
                });
            };

            bottomCom.OnGoToUpgrade = () =>
            {
                ;
            };

            // Playing again goes through the same vitality check as AfterClickRestart.
            bottomCom.OnGoToPlay = AfterClickRestart;
        }

        private void AfterClickGetCoins(int coin, Transform tran)
        {
            // The mask stays up from the click until the coins have been added, one second after
            // the burst effect ends.
            CNBUtil.CNBMaskUtil.ShowMask();
            //金幣特效
            CNBUtil.CNBCoinAnimationUtil.BlastParticleEffect(tran, () =>
            {
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(1f, () =>
                {
                    Singleton<CNBDataMananger>.Instance.Coin += coin;
                    // Stores the collected amount for the tracking report that OnDestroy sends.
                    _afterGameCollections.x = coin;
                    Singleton<EventLogger>.Instance.OnGameBonus(coin, 3, 0);
                    CNBMaskUtil.CloseMask();
                    Singleton<CNBADShowManager>.Instance.CheckResultAd(() =>
                    {
                        MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                        {
                            PNBViewMap.PNBMapView.OnBackToMain();
                            WindowManager.CloseView("CNBGameResultView");
                        });
                    });
                }));
            }, CNBUtil.AnimationType.coin);
        }

        private void DoubleButtonClicked()
        {
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action", "action");
            
            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double");
            CNBUtil.CNBMaskUtil.ShowMask();
            // Three outcomes: a ready video grants the doubled coins only if it reports a reward;
            // with no video and BonusNoAdsSwitcher off, the doubled coins are granted directly;
            // otherwise the no-video notice opens.
            if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
            {
                Singleton<CNBADShowManager>.Instance.ShowVideo("ResultDoubleCoins", (reward, hasShowVideo) =>
                {
                    if (hasShowVideo)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double_showed");
                    }
                    
                    if (reward)
                    {
                        AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
                    }
                    else
                    {
                        // Only this branch and the no-video branch close the mask here, because
                        // AfterClickGetCoins closes it itself after its delay.
                        CNBUtil.CNBMaskUtil.CloseMask();
                    }
                });
            }
            else if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.BonusNoAdsSwitcher)
            {
                AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
            }
            else
            {
                GameObject view = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                view.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                CNBUtil.CNBMaskUtil.CloseMask();
            }
        }

        void TrackXiCustomGameOverEvent()
        {
            int curCoin = MonoSingleton<CNBGameController>.Instance.CurCoin;
            int curDiamond = MonoSingleton<CNBGameController>.Instance.CurDiamond;
            // Coins and diamonds gathered during play come from the controller, and the after-game
            // values come from _afterGameCollections. Progress is reported as a whole percent, so
            // 0.456 becomes 45.
            CNBEventLgger.CNBGainCollectionModel model = new CNBEventLgger.CNBGainCollectionModel
            {
                in_game_coins = curCoin.ToString(),
                in_game_diamonds = curDiamond.ToString(),
                after_game_coins = ((int) _afterGameCollections.x).ToString(),
                after_game_diamonds = ((int) _afterGameCollections.y).ToString(),
                progress = ((int) (MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess * 100)).ToString()
            };

            Singleton<CNBXiCustionTrackHelper>.Instance.TrackFailLevel(CNBGameType.normal, model);
        }

        /// <summary>
        /// x holds the coins granted by AfterClickGetCoins. It stays zero if the view closes
        /// without collecting.
        /// </summary>
        private Vector2 _afterGameCollections = Vector2.zero;

        private void OnDestroy()
        {
            // The report is sent when the view is destroyed, so it includes whatever was collected
            // before closing.
            TrackXiCustomGameOverEvent();
        }

        private void HideBtnsAndTip()
        {
            _tipTextObj.SetActive(false);
            _rewardBtns.SetActive(false);
            _bottomObj.SetActive(true);
        }
    }



}
