/*
 * Shows one daily task row. RefreshUI binds a task model, reads the current count, the reward and
 * the goal from the daily function data manager, and fills the row's texts and images.
 * RefreshStatu then picks a look from the task's status: a progress bar for Ongoing, a tappable
 * claim button for Complete, and a tinted finished look for Received. Claiming logs an event and
 * plays a coin burst that adds the reward to the coin total when it ends. It then reports the
 * claim to the manager and redraws the row.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBWindow;
using System.Collections.Generic;
using CNBUtil;

namespace FennoTro
{
    public class CNBDailyTasksItem : MonoBehaviour
    {
        /// <summary>
        /// Child objects of this row, keyed by name; the lookups in Init throw if a named child is
        /// missing.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;

        //Ui export
        private Button getRewardBtn;
        private Text conditionText, rewardText, progressText;
        private Image progressImg, coinImg, progressBgImg;
        private Sprite ongoingImgAsset, claimImgAsset, receivedAsset, afterGetCoinAsset, blueProgressBgAsset;

        //Ui Logic
        private CNBBtnFlashAnimation btnFlashAni = null;
        public const string ongoingImgPath = "cnb_dt_box_progress";
        public const string claimImgPath = "cnb_dailyTask_claim";
        public const string receivedImgPath = "cnb_dailyTask_done";
        public const string afterGetCoinImgPath = "cnb_after_coin";
        public const string blueProgressBgPath = "cnb_dailyTask_progressBg";

        /// <summary>
        /// The player's current count for this task's type, set by SetCurrentTypeNum and shown
        /// against the goal in the Ongoing state.
        /// </summary>
        private int currentTypeNum = 0;
        /// <summary>
        /// Coin amount for this row; the claim callback reads this field at the moment the coin
        /// animation ends.
        /// </summary>
        private int rewardCount = 0;
      


        #region InitFunc
        /// <summary>
        /// Runs on every RefreshUI call, so the child lookups and sprite loads repeat for each
        /// refresh rather than happening once per object.
        /// </summary>
        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            conditionText = _allObjects["TaskDescribe"].GetComponent<Text>();
            rewardText = _allObjects["ItemReward"].GetComponent<Text>();
            progressText = _allObjects["ItemProgressDes"].GetComponent<Text>();
            progressImg = _allObjects["ItemProgress"].GetComponent<Image>();
            progressBgImg = _allObjects["ItemProgressBg"].GetComponent<Image>();
            coinImg = _allObjects["ItemRewardType"].GetComponent<Image>();
            btnFlashAni = _allObjects["BtnFlashAnimation"].GetComponent<CNBBtnFlashAnimation>();
            // The claim button sits on the progress background object, so tapping the background
            // is the claim action.
            getRewardBtn = progressBgImg.GetComponent<Button>();

            ongoingImgAsset = CNBSpriteLoadHelper.LoadSprite("DailyTasks", ongoingImgPath);
            claimImgAsset = CNBSpriteLoadHelper.LoadSprite("DailyTasks", claimImgPath);
            receivedAsset = CNBSpriteLoadHelper.LoadSprite("DailyTasks", receivedImgPath);
            afterGetCoinAsset = CNBSpriteLoadHelper.LoadSprite("DailyTasks", afterGetCoinImgPath);
            blueProgressBgAsset = CNBSpriteLoadHelper.LoadSprite("DailyTasks", blueProgressBgPath);
        }
        #endregion

        #region RefreshUI
        public void RefreshUI(CNBDailyTasksItemModel model)
        {
            // Init must run first because every later step writes through the references it fills.
            Init();
            SetCurrentTypeNum(model.Type);
            // The float reward from the config is truncated to an int before the lookup, so a
            // Reward of 2.9 looks up entry 2.
            rewardCount = CNBDailyFunctionDataManager.Instance.DailyTasksRewardCount((int)model.Reward);
            rewardText.text = CNBDataMananger.NumberFormat(rewardCount, false);
            // Description is a format string whose {0} receives the goal count, so "Score {0}
            // points" with a goal of 500 reads "Score 500 points".
            conditionText.text = string.Format(model.Description, CNBDailyFunctionDataManager.Instance.DailyTasksConditionCount(model.Type));
            RefreshStatu(model);
        }

        private void RefreshStatu(CNBDailyTasksItemModel model)
        {
            // Resets the shared defaults first (white text, disabled button, full bar), so a
            // redraw after a status change drops the previous look; only Ongoing overwrites the
            // fill.
            RefreshTextColor(Color.white);
            getRewardBtn.interactable = false;
            progressImg.fillAmount = 1f;
            switch (CNBDailyFunctionDataManager.Instance.GetDailyTasksStatus(model.Type))
            {
                case DailyTasksStatus.Ongoing:
                    btnFlashAni.StopFlashAnimation();
                    var condition = CNBDailyFunctionDataManager.Instance.DailyTasksConditionCount(model.Type);
                    progressText.text = currentTypeNum + "/" + condition;
                    progressImg.sprite = ongoingImgAsset;
                    progressBgImg.sprite = blueProgressBgAsset;
                    progressImg.gameObject.SetActive(true);
                    // Multiplying by 1f forces float division: 3 done of a goal of 10 gives 0.3,
                    // where integer division would give 0.
                    progressImg.fillAmount = currentTypeNum * 1f / condition;
                    break;

                case DailyTasksStatus.Complete:
                    progressText.text = "Claim";
                    progressImg.gameObject.SetActive(false);
                    progressBgImg.sprite = claimImgAsset;
                    getRewardBtn.interactable = true;
                    // The earlier refresh's handler is dropped first, so one tap claims once.
                    getRewardBtn.onClick.RemoveAllListeners();
                    getRewardBtn.onClick.AddListener(() =>
                    {
                        var day = Singleton<CNBDataMananger>.Instance.GameDay;
                        // The game day is capped at 30 in the event label, so day 45 is logged as
                        // day_30.
                        Singleton<EventLogger>.Instance.LogEvent("daily_quest", $"day_" + (day > 30 ? 30 : day), "claim_quest_" + model.Order);
                        CNBCoinAnimationUtil.BlastParticleEffect(this.getRewardBtn.transform, () =>
                        {
                            MonoSingleton<CNBHomeUserPackage>.Instance.CoinScaleAnimation();
                            // Coins are added only when the particle burst finishes, using the
                            // value rewardCount holds at that moment.
                            Singleton<CNBDataMananger>.Instance.Coin += rewardCount;
                        });
                        // Reports the claim before redrawing, so RefreshStatu sees the status the
                        // manager holds after the reward.
                        CNBDailyFunctionDataManager.Instance.OnGetDailyTaskReward(model.Type);
                        RefreshStatu(model);
                        // Set after the redraw because a redraw that still finds the task Complete
                        // would enable the button again.
                        getRewardBtn.interactable = false;
                    });
                    break;

                case DailyTasksStatus.Received:
                    btnFlashAni.StopFlashAnimation();
                    RefreshTextColor(ColorUtil.HexToColor("#6fc1ff"));
                    progressText.text = string.Empty;
                    progressImg.sprite = receivedAsset;
                    progressBgImg.sprite = blueProgressBgAsset;
                    progressImg.gameObject.SetActive(true);
                    // Swaps the reward icon so a claimed row no longer shows the plain coin.
                    coinImg.sprite = afterGetCoinAsset;
                    break;

                default:
                    break;
            }
            // Resizes the progress image to the pixel size of whichever sprite the branch above
            // left on it.
            progressImg.SetNativeSize();
        }
       
        #endregion

        #region Tools Function

        /// <summary>
        /// Types without a case here, such as Box, leave currentTypeNum at its previous value.
        /// </summary>
        private void SetCurrentTypeNum(DailyTasksType type)
        {
            switch (type)
            {
                case DailyTasksType.Score:
                    currentTypeNum = CNBDailyFunctionDataManager.Instance.DailyScore;
                    break;

                case DailyTasksType.BlastBalls:
                    currentTypeNum = CNBDailyFunctionDataManager.Instance.DailyBlastBalls;
                    break;

                case DailyTasksType.CompleteLevels:
                    currentTypeNum = CNBDailyFunctionDataManager.Instance.DailyCompleteLevels;
                    break;

                case DailyTasksType.PlayTimes:
                    currentTypeNum = CNBDailyFunctionDataManager.Instance.DailyPlayTimes;
                    break;

                case DailyTasksType.SpinTimes:
                    currentTypeNum = CNBDailyFunctionDataManager.Instance.DailySpinTimes;
                    break;
            }
        }

        /// <summary>
        /// Only the condition and reward texts take the tint; the progress text keeps its own
        /// color.
        /// </summary>
        private void RefreshTextColor(Color color)
        {
            conditionText.color = color;
            rewardText.color = color;
        }
        #endregion
    }
}
