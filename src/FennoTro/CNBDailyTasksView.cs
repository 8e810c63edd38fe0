/*
 * Builds the daily tasks screen: one row per configured task in the scroll content, plus a chest
 * whose look follows the Box status. Awake caches the children and the task list and subscribes to
 * the manager's task-complete and countdown-finished events. Start logs a show event, draws the
 * chest and creates the rows. When the countdown finishes, the rows are destroyed and rebuilt and
 * the chest is redrawn from the manager's current data. OnDestroy removes the same handlers,
 * including the countdown tick handler that RefreshChest adds while the chest is claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBGame;
using CNBWindow;
using CNBUtil;
using System.Collections.Generic;

namespace FennoTro
{
    public class CNBDailyTasksView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        private const string itemPrefabPath = "DailyTasks/CNBDailyTasksItem";
        /// <summary>
        /// The list object the manager exposes; its Count is both the chest's goal and the number
        /// of rows.
        /// </summary>
        private List<CNBDailyTasksItemModel> tasksList;

        private Image boxProgress = null;
        private Transform scrollContent = null, bigRewardIcon = null;
        private Text chestClickText = null, chestReward = null;
        private GameObject chestClickObj;
        private ParticleSystem boxParticle = null, star = null;

        public ScrollRect parentScroll;

        #region UnityCallBack
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            tasksList = CNBDailyFunctionDataManager.Instance.DailyTasksList;
            scrollContent = _allObjects["Content"].transform;
            chestClickText = _allObjects["ChestClickDes"].GetComponent<Text>();
            chestReward = _allObjects["ChestReward"].GetComponent<Text>();
            chestClickObj = _allObjects["ChestClickBtn"];
            boxParticle = _allObjects["BoxParticle"].GetComponent<ParticleSystem>();
            star = _allObjects["star"].GetComponent<ParticleSystem>();
            bigRewardIcon = _allObjects["BigRewardIcon"].transform;
            boxProgress = _allObjects["BoxProgress"].GetComponent<Image>();
            CNBDailyFunctionDataManager.Instance.OnCompleteTask += RefreshChest;
            // Both subscriptions need the matching removals in OnDestroy, or the manager keeps
            // calling into a destroyed view.
            CNBDailyFunctionDataManager.Instance.OnCountDownFinish += OnCountDownFinish;
        }

        void Start()
        {
            var day = Singleton<CNBDataMananger>.Instance.GameDay;
            Singleton<EventLogger>.Instance.LogEvent("daily_quest", $"day_" + (day > 30 ? 30 : day), "show");
            // Unity calls OnEnable between Awake and Start, so the chest is drawn there first and
            // then again here.
            RefreshChest();
            CreatItem();
        }

        void OnDestroy()
        {
            CNBDailyFunctionDataManager.Instance.OnCompleteTask -= RefreshChest;
            CNBDailyFunctionDataManager.Instance.OnCountDownFinish -= OnCountDownFinish;
            if (CNBDailyFunctionDataManager.Instance.countDown != null)
            {
                CNBDailyFunctionDataManager.Instance.countDown.OnCountDown -= OnCountDown;
            }
        }
        #endregion

        #region RefreshUI

        private void CreatItem()
        {
            // The prefab is fetched once and cloned per task, and each clone binds to the model at
            // the same index.
            var view = AssetUtils.GetView(itemPrefabPath);
            for (int i = 0; i < tasksList.Count; i++)
            {
                var item = GameObject.Instantiate(view, scrollContent);
                item.GetComponent<CNBDailyTasksItem>().RefreshUI(tasksList[i]);
            }
        }

        private void OnCountDownFinish()
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every old row is removed; the new rows from CreatItem sit beside them
            // until then.
            for (int i = 0; i < scrollContent.childCount; i++)
            {
                Destroy(scrollContent.GetChild(i).gameObject);
            }
            // Drops the countdown handler, since RefreshChest adds it again only if the chest
            // is still Received.
            CNBDailyFunctionDataManager.Instance.countDown.OnCountDown -= OnCountDown;
            RefreshChest();
            CreatItem();
        }

        private void RefreshChest()
        {
            var boxStatus = CNBDailyFunctionDataManager.Instance.GetDailyTasksStatus(DailyTasksType.Box);

            Button chestClickBtn = chestClickObj.GetComponent<Button>();
            // Computed on each refresh and captured by the claim handler, so a claim pays the
            // amount shown at the last redraw.
            var reward = CNBDailyFunctionDataManager.Instance.DailyTasksRewardCount(CNBDailyFunctionDataManager.Instance.DailyTasksBoxRewardCount);
            chestReward.text = CNBDataMananger.NumberFormat(reward, false);

            switch (boxStatus)
            {
                case DailyTasksStatus.Received:
                    chestClickBtn.interactable = false;
                    boxProgress.gameObject.SetActive(false);
                    chestClickObj.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("DailyTasks", "cnb_dailyTask_progressBg");
                    // Reads countDown without a null check, so a Received box needs the manager's
                    // countdown to exist.
                    chestClickText.text = "Next in " + TimeUtils.GetRemainTimeString(CNBDailyFunctionDataManager.Instance.countDown.GetRemainTime());
                    // Drops any earlier subscription first, so OnEnable and repeated refreshes keep
                    // a single handler that OnDestroy can remove.
                    CNBDailyFunctionDataManager.Instance.countDown.OnCountDown -= OnCountDown;
                    CNBDailyFunctionDataManager.Instance.countDown.OnCountDown += OnCountDown;
                    boxParticle.Stop();
                    star.Stop();
                    break;

                case DailyTasksStatus.Complete:
                    boxProgress.gameObject.SetActive(false);
                    chestClickBtn.interactable = true;
                    chestClickObj.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("DailyTasks", "cnb_dailyTask_claim");
                    chestClickText.text = "Claim";
                    chestClickBtn.onClick.RemoveAllListeners();
                    chestClickBtn.onClick.AddListener(() =>
                    {
                        var day = Singleton<CNBDataMananger>.Instance.GameDay;
                        // The chest uses order 0 in the claim event label, apart from the task
                        // rows' own orders.
                        Singleton<EventLogger>.Instance.LogEvent("daily_quest", $"day_" + (day > 30 ? 30 : day), "claim_quest_" + 0);
                        CNBCoinAnimationUtil.BlastParticleEffect(this.bigRewardIcon, () =>
                        {
                            MonoSingleton<CNBHomeUserPackage>.Instance.CoinScaleAnimation();
                            Singleton<CNBDataMananger>.Instance.Coin += reward;
                        });
                        // Marking the box Received and redrawing moves the chest to its countdown
                        // state and disables the button within the same tap.
                        CNBDailyFunctionDataManager.Instance.SetDailyTasksStatu(DailyTasksType.Box, DailyTasksStatus.Received);
                        RefreshChest();
                    });
                    boxParticle.Play();
                    star.Play();
                    break;

                case DailyTasksStatus.Ongoing:
                    chestClickBtn.interactable = false;
                    boxProgress.gameObject.SetActive(true);
                    // Cast to float before dividing: 2 completed of 5 tasks gives 0.4 rather than
                    // an integer 0.
                    boxProgress.fillAmount = (float)CNBDailyFunctionDataManager.Instance.DailyTaskCompleteTimes / tasksList.Count;
                    chestClickText.text = CNBDailyFunctionDataManager.Instance.DailyTaskCompleteTimes + "/" + tasksList.Count;
                    chestClickObj.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("DailyTasks", "cnb_dailyTask_progressBg");
                    boxParticle.Play();
                    star.Play();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Called by the countdown with the remaining time and formatted into the same text that
        /// the Received branch sets.
        /// </summary>
        private void OnCountDown(long time)
        {
            if (chestClickText != null)
            {
                chestClickText.text = "Next in " + TimeUtils.GetRemainTimeString(time);
            }
        }

        #endregion

        /// <summary>
        /// Redraws the chest each time the screen is shown again, since the Box status may have
        /// changed while it was hidden.
        /// </summary>
        void OnEnable()
        {
            RefreshChest();
        }
    }
}
