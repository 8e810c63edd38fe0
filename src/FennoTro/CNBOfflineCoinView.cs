/*
 * Shows the offline-earnings window after InitUI(coin) sets the amounts and wires the buttons. The
 * player can collect the base amount, pay diamonds for three times the raw coin amount, or take
 * the multiplied amount through a video. Each path goes through AfterClickCollectCoins, which
 * animates coins, sets AfterCloseAnim and closes the window. That close animation then credits
 * coins, marks offline coins collected and raises OnCloseWindow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBOfflineCoinView : CNBWindowBase
    {
        [SerializeField]
        private Button diamondBtn;

        [SerializeField]
        private Button getDouble;

        [SerializeField]
        private Button backButton;

        [SerializeField]
        private Text offlineCoins;

        [SerializeField]
        private GameObject videoIcon;

        [SerializeField]
        private Transform coinTarget;

        [SerializeField]
        private Transform videoBtnContainer;

        [SerializeField]
        private Text diamondNum;

        [SerializeField]
        private Text diamondDes;

        [SerializeField]
        private Text multiple;
        [SerializeField]
        private Text multipleCoins;

        /// <summary>
        /// Raised after the coins are credited and offline coins are marked collected.
        /// </summary>
        public Action OnCloseWindow;
        /// <summary>
        /// UTC milliseconds when InitUI ran, used to log how long the window stayed open.
        /// </summary>
        private long _showTime;

        /// <summary>
        /// Blocks repeat video taps; it is cleared only when no video can be shown.
        /// </summary>
        private bool hasClickVideo = false;

        private string _OfflineVideoShowPlace = "OfflineCoinsDouble";

        private Vector2 _showBonusMultiple;

        private int _showOriginCoinNum;
        private int _showMultipleCoinNum;

        /// <summary>
        /// Awake and Start only forward to the base window hooks.
        /// </summary>
        private void Awake()
        {
            OnAwake();
        }

        private void Start()
        {
            OnStart();
        }

        /// <summary>
        /// Each call adds another set of button listeners.
        /// </summary>
        public void InitUI(int coin)
        {
            AdjustMultipleShow(coin);
            _showTime = TimeUtils.GetCurrentUTCMilliSeconds();
            // If the stored diamonds cannot cover the cost, the diamond button gets grey outlines
            // and a not-enough sprite and becomes non-interactive.
            var offlineDiamondNum = Singleton<CNBData.CNBDataMananger>.Instance.offlineDiamondCost;
            diamondNum.text = offlineDiamondNum.ToString();
            if (Singleton<CNBData.CNBDataMananger>.Instance.Diamond < offlineDiamondNum)
            {
                diamondNum.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondDes.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondBtn.GetComponent<Image>().sprite =
                    CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView",
                        "update_btn_not_enough");
                diamondBtn.interactable = false;
            }

            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "show");
            backButton.onClick.AddListener(() =>
            {
                // Elapsed time in seconds with one decimal, so 12345 ms logs "12.3".
                float showDuration = (TimeUtils.GetCurrentUTCMilliSeconds() - _showTime) / 1000f;
                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action",
                    "collect");
                Singleton<EventLogger>.Instance.LogEvent("offline_dialog_duration", "duration",
                    showDuration.ToString("F1"));
                DisableBtns();
                AfterClickCollectCoins(_showOriginCoinNum);
            });
            diamondBtn.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action",
                    "diamond_double");
                // Diamonds are checked again at click time; if they fall short, the click only
                // logs.
                if (Singleton<CNBData.CNBDataMananger>.Instance.Diamond >= offlineDiamondNum)
                {
                    DisableBtns();
                    Singleton<CNBData.CNBDataMananger>.Instance.Diamond -= offlineDiamondNum;
                    // Grants three times the raw coin, not the adjusted shown amount, so 200
                    // offline coins yields 600.
                    AfterClickCollectCoins(coin * 3);
                }
            });
            getDouble.onClick.AddListener(() =>
            {
                OnGetDoubleClick(_showMultipleCoinNum);
            });
            offlineCoins.text = "+ " + CNBData.CNBDataMananger.NumberFormat(_showOriginCoinNum, false);

            var flashAnimation = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), videoBtnContainer)
                .GetComponent<RectTransform>();
            flashAnimation.anchorMin = new Vector2(0.5f, 0.5f);
            flashAnimation.anchorMax = new Vector2(0.5f, 0.5f);
            flashAnimation.sizeDelta = new Vector2(620f, 160f);

            multiple.text = "x" + _showBonusMultiple.x;
            multipleCoins.text = CNBData.CNBDataMananger.NumberFormat(_showMultipleCoinNum, false);
            // A global switch decides whether the video icon is shown.
            videoIcon.SetActive(Singleton<CNBData.CNBGlobalFunctionSwitchManager>.Instance.ShowVideoIconSwitcher);
        }

        /// <summary>
        /// After a video either outcome collects the given coins with buttons disabled. With no
        /// video and OfflineNoAdsSwitcher off, coins are collected directly. Otherwise the no-video
        /// view opens and the guard resets so the player can try again.
        /// </summary>
        private void OnGetDoubleClick(int coin)
        {
            if (hasClickVideo)
            {
                return;
            }

            hasClickVideo = true;
            Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action",
                "video_double");
            if (Singleton<EvveRix.CNBADShowManager>.Instance.IsVideoReady())
            {
                Singleton<EvveRix.CNBADShowManager>.Instance.ShowVideo(_OfflineVideoShowPlace, (reward, hasShowVideo) =>
                {
                    if (hasShowVideo)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action",
                            "video_double_showed");
                    }

                    DisableBtns();
                    if (reward)
                    {
                        AfterClickCollectCoins(coin);
                    }
                    else
                    {
                        AfterClickCollectCoins(coin);
                    }
                });
            }
            else if (!Singleton<CNBData.CNBGlobalFunctionSwitchManager>.Instance.OfflineNoAdsSwitcher)
            {
                AfterClickCollectCoins(coin);
            }
            else
            {
                var loading = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                loading.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                hasClickVideo = false;
            }
        }

        private void DisableBtns()
        {
            backButton.interactable = false;
            diamondBtn.interactable = false;
            getDouble.interactable = false;
        }

        /// <summary>
        /// Coins burst at coinTarget, then 0.5 s later AfterCloseAnim is assigned before Close().
        /// This ensures the crediting code is in place when the close animation finishes.
        /// </summary>
        private void AfterClickCollectCoins(int coin)
        {
            CNBUtil.CNBCoinAnimationUtil.BlastParticleEffect(coinTarget, () =>
            {
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(0.5f, () =>
                {
                    AfterCloseAnim = () =>
                    {
                        Singleton<CNBData.CNBDataMananger>.Instance.Coin += coin;
                        MonoSingleton<CNBData.CNBOfflineDataManager>.Instance.CollectOfflineCoins();
                        Singleton<EventLogger>.Instance.OnGameBonus(coin,
                            4, 0);
                        OnCloseWindow?.Invoke();
                    };
                    Close();
                }));
            }, CNBUtil.AnimationType.coin);
        }

        /// <summary>
        /// Removes the window through the top window manager by its view name.
        /// </summary>
        protected override void DestroyAction()
        {
            Singleton<CNBWindow.CNBTopWindow>.Instance.CloseView("CNBOfflineCoinView");
        }

        /// <summary>
        /// Uses the offline manager's multiple. Its x adjusts the displayed base and picks a whole
        /// multiplier, so a base of 40 with multiplier 2 shows and grants 80 through the video
        /// button.
        /// </summary>
        private void AdjustMultipleShow(int coin)
        {
            var rewardMultiple = MonoSingleton<CNBData.CNBOfflineDataManager>.Instance.GetOfflineRewardMultiple();
            _showOriginCoinNum = Singleton<CNBData.CNBMultipleShowManager>.Instance
                .AdjustMultipleRewardShow(coin, rewardMultiple.x);
            var multipleShow = Singleton<CNBData.CNBMultipleShowManager>.Instance.GetMultipleShow(rewardMultiple.x);
            _showMultipleCoinNum =
                _showOriginCoinNum * multipleShow;
            _showBonusMultiple = new Vector2(multipleShow, rewardMultiple.y);
        }
    }
}
