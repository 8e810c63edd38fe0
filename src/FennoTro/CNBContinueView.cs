/*
 * Runs the revive dialog shown when a run ends: a five-second countdown bar, plus buttons to
 * revive by video, revive by diamonds, revive for free through the VIP button, or give up. Start
 * reads the diamond cost and wires each button. It also posts a package-visibility notification
 * with isShow true, which OnDestroy undoes with false. Two flags are shared by every path:
 * CountDown pauses the timer while a video or the diamond store is open, and HasOpenView marks
 * that a final choice was made, so the timer and repeated taps cannot end the game a second time.
 * Each final choice ends with Close and a call to GameContinue or GameOver(false) on the game
 * controller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FennoTro;
using CNBData;
using CNBGame;
using EvveRix;
using CNBWindow;

namespace FennoTro
{
    public class CNBContinueView : CNBWindowBase    // 现在 是钻石复活界面
    {
        /// <summary>
        /// Cleared while a video plays or the diamond store is open, which freezes both the bar and
        /// the timeout in Update; it is set again when either returns.
        /// </summary>
        bool CountDown = true;
        /// <summary>
        /// Countdown length in seconds; Update divides the elapsed time by it to fill the bar.
        /// </summary>
        int countDownTime = 5;

        [SerializeField]
        Button videoBtn;
        [SerializeField]
        Button diamondBtn;
        [SerializeField]
        Button backBtn;
        [SerializeField]
        Button vipContinueBtn;

        [SerializeField]
        Image process;
        [SerializeField]
        Text diamondNum;
        [SerializeField]
        GameObject videoIcon;

        /// <summary>
        /// Set once the player's final choice is made; the back button, the VIP button and the
        /// timeout in Update all check it, so only one of them can end or resume the game.
        /// </summary>
        bool HasOpenView;

        /// <summary>
        /// Grows by unscaled frame time, so the countdown keeps running even while Time.timeScale
        /// is zero.
        /// </summary>
        float time = 0; // 已经调用过的时间
        float secondTime;
        /// <summary>
        /// Blocks a second video tap while one is in progress; it is reset only when no video is
        /// ready and the no-video notice is shown, so the player can try again.
        /// </summary>
        private bool hasClickVideo = false;
        /// <summary>
        /// Placement name passed to ShowVideo.
        /// </summary>
        string _ContinueVideoShowPlace = "Relive";

        private void Awake()
        {
            this.OnAwake();
        }

        void Start()
        {
            this.OnStart();
            Hashtable userInfo = new Hashtable();
            userInfo.Add("isShow", true);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, userInfo);
            Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "show", null);

            // The cost is read once here and captured by the diamond button handler, so the label
            // and the amount deducted stay the same for this dialog even if the data manager's
            // value changes later.
            int continueDiamondNum = Singleton<CNBDataMananger>.Instance.continueDiamondCost;
            diamondNum.text = continueDiamondNum.ToString();
            backBtn.onClick.AddListener(() =>
            {
                // Guarded so that a tap after the timeout or after another choice does nothing.
                if (!HasOpenView)
                {
                    Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "cancel", null);

                    HasOpenView = true;
                    MonoSingleton<CNBGameController>.Instance.GameOver(false);
                    Close();
                }

            });
            videoBtn.onClick.AddListener(delegate
            {
                if (hasClickVideo)
                {
                    return;
                }
                hasClickVideo = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "video_revive", null);

                Singleton<EventLogger>.Instance.LogEvent("video_revive", "level", MonoSingleton<CNBGameController>.Instance.CurrentGameLevel.ToString(), null);
                Singleton<EventLogger>.Instance.LogEvent("video_revive", "progress", ((int)(MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess * 100f)).ToString(), null);

                // When a video is ready, the countdown is paused and the choice is fixed before
                // the ad opens. The callback sets CountDown back to true, but HasOpenView is
                // already true, so Update cannot fire the timeout afterwards. A reward continues
                // the run, anything else ends it, and the dialog closes either way.
                if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
                {
                    CountDown = false;// 当前正在显示视频广告 关闭倒计时
                    HasOpenView = true;
                    Singleton<CNBADShowManager>.Instance.ShowVideo(_ContinueVideoShowPlace, (reward, hasShowVideo) =>
                    {
                        CountDown = true;
                        if (hasShowVideo)
                        {
                            Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "video_double_showed", null);
                        }
                        Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackUseItem(
                            CNBEventLgger.CNBGameType.normal, new CNBEventLgger.CNBPropItemModel()
                            {
                                item_type = CNBEventLgger.CNBPropItemType.revive,
                                item_name = "video_revive",
                                progress = ((int)(MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess * 100f)).ToString()
                            }
                            );
                        if (reward)
                        {
                            MonoSingleton<CNBGameController>.Instance.GameContinue();
                        }
                        else
                        {
                            MonoSingleton<CNBGameController>.Instance.GameOver(false);
                        }
                        Close();
                    });
                }
                else
                {

                    // With no video ready and the switch off, the player is revived without
                    // watching anything. With the switch on, a no-video notice opens in the top
                    // window and the video button is re-armed.
                    if (!Singleton<CNBGlobalFunctionSwitchManager>.Instance.ReliveNoAdsSwitcher)
                    {
                        HasOpenView = true;
                        this.Close();
                        MonoSingleton<CNBGameController>.Instance.GameContinue();
                    }
                    else
                    {
                        GameObject loading = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                        loading.GetComponent<CNBInternetLoadingView>().OnNoVideo();

                        hasClickVideo = false;
                    }
                }
            });
            diamondBtn.onClick.AddListener(() =>
            {
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "diamond_double", null);

                // With enough diamonds, the cost is deducted and the run continues; for example,
                // 30 diamonds against a cost of 20 leaves 10. Otherwise the countdown pauses and
                // the diamond store opens after the transition mask, and the store's back callback
                // resumes the countdown. The player must then tap this button again to spend the
                // new diamonds.
                if (Singleton<CNBDataMananger>.Instance.Diamond >= continueDiamondNum)
                {
                    HasOpenView = true;
                    Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackUseItem(
                        CNBEventLgger.CNBGameType.normal, new CNBEventLgger.CNBPropItemModel()
                        {
                            item_type = CNBEventLgger.CNBPropItemType.revive,
                            item_name = "diamond_revive",
                            progress = ((int)(MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess * 100f)).ToString()
                        }
                        );
                    Singleton<CNBDataMananger>.Instance.Diamond -= continueDiamondNum;
                    this.Close();
                    MonoSingleton<CNBGameController>.Instance.GameContinue();
                }
                else
                {
                    CountDown = false;// 正在购买钻石 关闭倒计时
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate
                    {
                        GameObject view = Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView");
                        //更新钻石界面
                        view.GetComponent<CNBDiamondStoreView>().OnClickBackBtn = () =>
                        {
                            CountDown = true;
                        };
                    }, null);

                }
            });
            // Revives without any cost check, guarded by HasOpenView like the back button.
            vipContinueBtn.onClick.AddListener(() =>
            {
                if (HasOpenView)
                {
                    return;
                }
                HasOpenView = true;
                this.Close();
                MonoSingleton<CNBGameController>.Instance.GameContinue();
            });
            // Video icon visibility follows the global switch, not whether a video is actually
            // ready.
            this.RefreshVideoIconUI(CNBGlobalFunctionSwitchManager.Instance.ShowVideoIconSwitcher);
            // Adds the flash animation prefab as a child of the video button.
            Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), videoBtn.transform);
        }


        private void Update()
        {
            // While counting, the bar drains from full to empty: at 2.5 s of 5, fillAmount is 1 -
            // 2.5/5 = 0.5. Because the check is <=, one more frame adds time past 5 before the
            // timeout branch runs.
            if (CountDown && time <= countDownTime)
            {
                time += Time.unscaledDeltaTime;
                process.fillAmount = 1 - (time / countDownTime);
            }
            else if (CountDown && time > countDownTime && !HasOpenView)
            {
                // Timeout: clearing CountDown and setting HasOpenView stop both branches from
                // running again; it then logs the same cancel event as the back button and ends
                // the game.
                CountDown = false;
                HasOpenView = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "cancel", null);
                MonoSingleton<CNBGameController>.Instance.GameOver(false);
                Close();
            }
        }

        /// <summary>
        /// Posts isShow false to pair with the true posted in Start, whichever path closed the
        /// dialog.
        /// </summary>
        private void OnDestroy()
        {
            this.DisableDiamondView();
        }

        private void DisableDiamondView()
        {
            Hashtable userInfo = new Hashtable();
            userInfo.Add("isShow", false);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, userInfo);
        }

        void RefreshVideoIconUI(bool showVideo)
        {
            videoIcon.SetActive(showVideo);
        }
    }
}
