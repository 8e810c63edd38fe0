/*
 * Runs the level-up result dialog. It shows the score, the best score, the level and a coin reward
 * with its multiplier, then grants coins through a normal button or a video-gated double button.
 * Awake disables every button, and the CanvasGroup fade-in started in Start re-enables them and
 * may reveal an optional rate-us panel. That panel only appears when the remote config enables it
 * for the current level, and its reward is paid when the app regains focus after the store opens.
 * Both coin paths end in AfterClickBack, which logs, tracks, runs the ad check and transitions to
 * the main map.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace FennoTro
{
    public class CNBLevelUpResultView : MonoBehaviour
    {
        [SerializeField]
        private Button normalBtn;

        [SerializeField]
        private Button doubleBtn;

        [SerializeField]
        private Text curScore;

        [SerializeField]
        private Text bestScore;

        [SerializeField]
        private Image mask;

        [SerializeField]
        private GameObject bonusContainer;

        [SerializeField]
        private GameObject RateUs;

        [SerializeField]
        private Text curLevel;

        /// <summary>
        /// Base reward shown and granted by the normal button, set by AdjustMultipleShow; a value
        /// below 1 hides the reward buttons.
        /// </summary>
        private int _showOriginCoinNum;

        /// <summary>
        /// Base reward times the displayed multiplier, granted by the double button.
        /// </summary>
        private int _showMultipleCoinNum;

        /// <summary>
        /// x holds the displayed multiplier and y the second component of the settings multiple;
        /// only x is read in this class.
        /// </summary>
        private Vector2 _showBonusMultiple;

        [SerializeField]
        private Text baseCoins;

        [SerializeField]
        private Text multiple;

        [SerializeField]
        private Text multipleCoins;

        [SerializeField]
        private Transform videoBtnContainer;

        [SerializeField]
        private GameObject _rewardBtns;

        [SerializeField]
        private GameObject _bottomObj;

        [SerializeField]
        private GameObject _tipTextObj;

        [Header("CoinAnim")]
        [SerializeField]
        private Transform coinContainer;

        [Header("Rate Us")]
        [SerializeField]
        private Text RateUsReward;

        [SerializeField]
        private GameObject RateUsActionBtn;

        /// <summary>
        /// Set in Awake when config allows the rate-us panel; Start's fade callback only shows the
        /// panel if this is true.
        /// </summary>
        private bool canShowRateUs;
        /// <summary>
        /// Becomes true once the rate button is tapped; OnApplicationFocus and AfterClickBack both
        /// key off it.
        /// </summary>
        private bool _startRating;
        /// <summary>
        /// Guards the rate-us reward so a second focus event cannot schedule it again.
        /// </summary>
        private bool _hasRateUs;

        private int _rateUsRewardValue;

        /// <summary>
        /// Ensures the rate-us cancel event is logged at most once per dialog.
        /// </summary>
        private bool _hasLogRateUsCancel;

        /// <summary>
        /// x records coins granted from this dialog for the end-level tracking; y is never assigned
        /// here, so it stays 0.
        /// </summary>
        private Vector2 _afterGameCollections = Vector2.zero;


        private void Awake()
        {
            RateUs.SetActive(false);
            mask.gameObject.SetActive(false); //only show when RateUs is ready
            // With no remote config the rate-us setup is skipped and canShowRateUs stays false.
            var config = Singleton<GiftClient.GiftConfigCache>.Instance.RemoteConfig;
            if (config != null)
            {
                var bonus_config = config.bonus_config;
                var like_bonus_config = bonus_config.like_bonus;
                // The panel is eligible only when like_bonus is enabled and the stored game level
                // equals the required level exactly.
                if (like_bonus_config != null && like_bonus_config.enable
                                              && MonoSingleton<CNBData.CNBGameData>.Instance.GameLevel ==
                                              like_bonus_config.effect_requirement.level)
                {
                    mask.gameObject.SetActive(true);
                    canShowRateUs = true;
                    _rateUsRewardValue = like_bonus_config.reward;
                    RateUsReward.text = _rateUsRewardValue.ToString();
                    // Tapping rate marks rating as started, logs it, opens the store, and disables
                    // the button so a second tap does nothing.
                    RateUsActionBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        _startRating = true;
                        Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "rate");
                        OpenAppStore(Application.identifier);
                        RateUsActionBtn.GetComponent<Button>().interactable = false;
                    });
                    // When the rate-us window finishes its dismiss animation, the dimming mask is
                    // hidden again.
                    RateUs.GetComponent<CNBWindowBase>().AfterDismissAnim = () => { mask.gameObject.SetActive(false); };
                }
            }
            // All three buttons stay disabled until the fade-in in Start completes. This blocks
            // taps during the animation whether or not rate-us is enabled.
            normalBtn.interactable = false;
            doubleBtn.interactable = false;
            RateUsActionBtn.GetComponent<Button>().interactable = false;
        }

        /// <summary>
        /// Builds a market-scheme URL from the package identifier and leaves it to the OS to open.
        /// </summary>
        public void OpenAppStore(string appID)
        {
            Application.OpenURL("market://details?id=" + appID);
        }

        /// <summary>
        /// Unity calls this on focus changes. The first regain of focus after tapping rate
        /// schedules the reward 0.5 s later, by method name, on scaled time. _hasRateUs is set
        /// first so later focus events do nothing.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            if (_startRating && hasFocus && !_hasRateUs)
            {
                _hasRateUs = true;
                Invoke("CollectRateUsReward", 0.5f);
            }
        }

        /// <summary>
        /// Plays a coin burst at coinContainer. After a further 0.5 s it dismisses the rate-us
        /// window, whose AfterDismissAnim hides the mask, and adds _rateUsRewardValue to the stored
        /// coins.
        /// </summary>
        private void CollectRateUsReward()
        {
            CNBUtil.CNBCoinAnimationUtil.BlastParticleEffect(coinContainer, () =>
            {
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                    RateUs.GetComponent<CNBWindowBase>().Dismiss();
                    MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                    Singleton<CNBData.CNBDataMananger>.Instance.Coin += _rateUsRewardValue;
                }));
            }, CNBUtil.AnimationType.coin);
        }

        private void Start()
        {
            // RefreshUI runs before the listeners are added, so the reward fields are filled
            // before any click. The normal button reads _showOriginCoinNum at click time.
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "show");
            RefreshUI();
            normalBtn.onClick.AddListener(() => { AfterClickGetCoins(_showOriginCoinNum, normalBtn.transform); });
            doubleBtn.onClick.AddListener(DoubleButtonClicked);
            // From() animates alpha from 0 up to its current value over 1 s. Buttons become usable
            // and the rate-us panel opens only after the fade ends. The activeSelf check avoids
            // reopening a panel already shown.
            GetComponent<CanvasGroup>().DOFade(0.0f, 1f).From().OnComplete(() =>
            {
                normalBtn.interactable = true;
                doubleBtn.interactable = true;
                RateUsActionBtn.GetComponent<Button>().interactable = true;
                if (canShowRateUs && !RateUs.activeSelf)
                {
                    mask.gameObject.SetActive(true);
                    // SetUpdate(true) runs the mask fade on unscaled time, so it still plays if
                    // the time scale is 0.
                    mask.DOFade(0.8f, 0.34f).SetUpdate(true);
                    RateUs.SetActive(true);
                }
            });
            SetBottomBtns();
        }

        /// <summary>
        /// Fills the score, best score, level and reward labels from the game controller. It also
        /// stores a new best score and adds the button flash effect.
        /// </summary>
        private void RefreshUI()
        {
            var score = MonoSingleton<CNBGame.CNBGameController>.Instance.CurScore;
            curScore.text =
                CNBData.CNBDataMananger.DoubleNumberFormat(MonoSingleton<CNBGame.CNBGameController>.Instance.CurScore,
                    false);
            // Only a strictly higher score replaces the best. An equal score keeps showing the
            // stored best, and the first child of bestScore stays visible.
            if (score > MonoSingleton<CNBData.CNBGameData>.Instance.BestScore)
            {
                MonoSingleton<CNBData.CNBGameData>.Instance.BestScore = score;
                bestScore.text = "New Record!";
                bestScore.transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                bestScore.text = CNBData.CNBDataMananger.DoubleNumberFormat(
                    MonoSingleton<CNBData.CNBGameData>.Instance.BestScore, false);
            }


            // The controller decides whether the bonus section is visible.
            if (MonoSingleton<CNBGame.CNBGameController>.Instance.CanShowGameResultBonus())
            {
                bonusContainer.SetActive(true);
            }
            else
            {
                bonusContainer.SetActive(false);
            }

            curLevel.text = (MonoSingleton<CNBGame.CNBGameController>.Instance.CurrentGameLevel).ToString();

            AdjustMultipleShow();

            // Adds a flash animation instance under the video button container, centred at a fixed
            // 620×160 size. Each call adds another instance.
            var flashAnimation = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), videoBtnContainer)
                .GetComponent<RectTransform>();

            flashAnimation.anchorMin = new Vector2(0.5f, 0.5f);
            flashAnimation.anchorMax = new Vector2(0.5f, 0.5f);
            flashAnimation.sizeDelta = new Vector2(620f, 160f);
            // A base reward of 0 or less hides both reward buttons and the tip and shows the
            // bottom bar. The player then leaves through SetBottomBtns' callbacks.
            if (_showOriginCoinNum < 1)
            {
                HideBtnsAndTip();
            }
        }

        /// <summary>
        /// Converts the in-game coins into the displayed base and multiplied rewards.
        /// rewardMultiple.x goes to the show manager, which returns both the adjusted base and a
        /// whole multiplier. For example, a base of 50 and a multiplier of 3 gives labels "50",
        /// "x3" and "150", and the double button grants 150.
        /// </summary>
        private void AdjustMultipleShow()
        {
            var rewardMultiple =
                CNBGame.CNBGameDataSetting.GetGameResultRewardMultipleByPercent(true);
            _showOriginCoinNum = Singleton<CNBData.CNBMultipleShowManager>.Instance
                .AdjustMultipleRewardShow(MonoSingleton<CNBGame.CNBGameController>.Instance.CurCoin, rewardMultiple.x);
            var multipleShow = Singleton<CNBData.CNBMultipleShowManager>.Instance.GetMultipleShow(rewardMultiple.x);
            _showMultipleCoinNum =
                _showOriginCoinNum * multipleShow;
            _showBonusMultiple = new Vector2(multipleShow, rewardMultiple.y);
            baseCoins.text = CNBData.CNBDataMananger.NumberFormat(_showOriginCoinNum, false);
            multiple.text = "x" + _showBonusMultiple.x;
            multipleCoins.text = CNBData.CNBDataMananger.NumberFormat(_showMultipleCoinNum, false);
        }

        /// <summary>
        /// Leaves the dialog and is reached from the bottom bar's main button or after coins are
        /// collected. If rating started but the focus reward never fired, it logs a cancel once. It
        /// then tracks the level end, runs the upgrade ad check, and plays the transition mask
        /// before OnBackToMain.
        /// </summary>
        private void AfterClickBack()
        {
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "back");
            if (_startRating && !_hasRateUs && !_hasLogRateUsCancel)
            {
                _hasLogRateUsCancel = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action",
                    "cancel");
            }

            TrackXiCustomLevelUpEvent();
            Singleton<EvveRix.CNBADShowManager>.Instance.CheckUpgradeAd(() =>
            {
                MonoSingleton<EvveRix.CNBTransitionMask>.Instance.PlayOnce(OnBackToMain);
            });
        }

        /// <summary>
        /// Wires the bottom bar callbacks. Main goes through AfterClickBack, and play starts the
        /// next level.
        /// </summary>
        private void SetBottomBtns()
        {
            var win = _bottomObj.GetComponent<PNBResultBottom>();
            win.OnGoToMain = AfterClickBack;
            win.OnGoToUpgrade = () => { };
            win.OnGoToPlay = () =>
            {
                // With less vitality than one game needs, the energy store opens at sorting order
                // 24, above other canvases, and the level is not started.
                if (Singleton<CNBData.CNBDataMananger>.Instance.Vitality < CNBGame.CNBGameController.PNBEachGameNeedEnergy)
                {
                    var view = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("PNBEnergyStoreView");
                    view.GetComponent<Canvas>().overrideSorting = true;
                    view.GetComponent<Canvas>().sortingOrder = 24;
                    return;
                }

                // Behind the transition mask, the gun carriage returns to x 0 at its origin
                // height. The level number then increases before RealGame closes this view and
                // resumes play.
                MonoSingleton<EvveRix.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    MonoSingleton<CNBGame.CNBGunCarriage>.Instance.MoveGunCarriage(0,
                        MonoSingleton<CNBGame.CNBGunCarriage>.Instance.oPosition.y, false);
                    MonoSingleton<CNBGame.CNBGameController>.Instance.CurrentGameLevel++;
                    RealGame();
                    WindowManager.ShowView("CNBScoreView", 10);
                });
            };
        }

        /// <summary>
        /// Shared end of both coin buttons. A blocking mask shows while coins burst from the tapped
        /// button. After 1 s the coins are added, recorded for tracking and logged as a bonus, then
        /// the mask closes and AfterClickBack runs.
        /// </summary>
        private void AfterClickGetCoins(int coin, Transform tran)
        {
            CNBUtil.CNBMaskUtil.ShowMask();
            CNBUtil.CNBCoinAnimationUtil.BlastParticleEffect(tran, () =>
            {
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(1f, () =>
                {
                    MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                    Singleton<CNBData.CNBDataMananger>.Instance.Coin += coin;
                    _afterGameCollections.x = coin;
                    Singleton<EventLogger>.Instance.OnGameBonus(coin,
                        3, 0);
                    CNBUtil.CNBMaskUtil.CloseMask();
                    AfterClickBack();
                }));
            }, CNBUtil.AnimationType.coin);
        }

        /// <summary>
        /// Shows the mask first so nothing else can be tapped while the video decision is made.
        /// </summary>
        private void DoubleButtonClicked()
        {
            Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action",
                "action");
            Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action",
                "video_double");
            CNBUtil.CNBMaskUtil.ShowMask();
            // If a video is ready, a rewarded view grants the multiplied coins, and a skipped one
            // only closes the mask.
            if (Singleton<EvveRix.CNBADShowManager>.Instance.IsVideoReady())
            {
                Singleton<EvveRix.CNBADShowManager>.Instance.ShowVideo("ResultDoubleCoins", (reward, hasShowVideo) =>
                {
                    if (hasShowVideo)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action",
                            "video_double_showed");
                    }

                    if (reward)
                    {
                        AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
                    }
                    else
                    {
                        CNBUtil.CNBMaskUtil.CloseMask();
                    }
                });
            }
            else if (!Singleton<CNBData.CNBGlobalFunctionSwitchManager>.Instance.BonusNoAdsSwitcher)
            {
                AfterClickGetCoins(_showMultipleCoinNum, doubleBtn.transform);
            }
            else
            {
                var loading = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                loading.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                CNBUtil.CNBMaskUtil.CloseMask();
            }
        }

        /// <summary>
        /// Builds the end-level tracking model as strings. In-game coins and diamonds come from the
        /// controller, and after-game coins are 0 if nothing was collected. After-game diamonds are
        /// always 0 here, and progress is fixed at "100".
        /// </summary>
        private void TrackXiCustomLevelUpEvent()
        {
            var inGameCoin = MonoSingleton<CNBGame.CNBGameController>.Instance.CurCoin;
            var inGameDiamond = MonoSingleton<CNBGame.CNBGameController>.Instance.CurDiamond;
            var custom = new CNBEventLgger.CNBGainCollectionModel()
            {
                in_game_coins = inGameCoin.ToString(),
                in_game_diamonds = inGameDiamond.ToString(),
                after_game_coins = ((int) _afterGameCollections.x).ToString(),
                after_game_diamonds = ((int) _afterGameCollections.y).ToString(),
                progress = 100.ToString()
            };

            Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackEndLevel(CNBEventLgger.CNBGameType.normal,
                custom);
        }

        /// <summary>
        /// Runs behind the transition mask. It fades the dimming mask out on unscaled time, clears
        /// bricks, resets the gun carriage to x 0, and clears wing-plane bullets before the map
        /// view takes over.
        /// </summary>
        private void OnBackToMain()
        {
            mask.DOFade(0.0f, 0.34f).SetUpdate(true);
            MonoSingleton<CNBGame.CNBBrickLauncher>.Instance.ClearScene();
            MonoSingleton<CNBGame.CNBGunCarriage>.Instance.Init();
            MonoSingleton<CNBGame.CNBGunCarriage>.Instance.MoveGunCarriage(0f,
                MonoSingleton<CNBGame.CNBGunCarriage>.Instance.oPosition.y, false);
            // Only when the stored game level is exactly 6 is LeftWingPlaneId set to 1.
            if (MonoSingleton<CNBData.CNBGameData>.Instance.GameLevel == 6)
            {
                Singleton<PNBWingPlaneManager>.Instance.LeftWingPlaneId = 1;
            }

            MonoSingleton<CNBGame.PNBWingPlaneBulletLauncher>.Instance.ClearSence();
            PNBViewMap.PNBMapView.OnBackToMain();
        }


        /// <summary>
        /// Closes this view by name before the controller continues into the new level.
        /// </summary>
        private void RealGame()
        {
            WindowManager.CloseView("CNBLevelUpResultView");
            MonoSingleton<CNBGame.CNBGameController>.Instance.GameContinueAfterLevelUpGrade();
        }

        /// <summary>
        /// Swaps the reward area for the bottom bar, leaving the bottom buttons as the only way
        /// out.
        /// </summary>
        private void HideBtnsAndTip()
        {
            _tipTextObj.SetActive(false);
            _rewardBtns.SetActive(false);
            _bottomObj.SetActive(true);
        }
    }
}
