using System;
using System.Collections.Generic;
using CNBGame;
using FennoTro;
using UnityEngine;

namespace CNBData
{
    /// <summary>
    /// Holds the two daily functions: the daily tasks with their counters, statuses and chest, and
    /// the daily reward strip. The task data belong to one game day (CNBDataMananger.GameDay) and
    /// start again when that day moves on, or when the countdown to the end of the day runs out.
    /// </summary>
    public class CNBDailyFunctionDataManager : MonoSingleton<CNBDailyFunctionDataManager>
    {
        private const string DailyTasksConfig = "CNBDailyTasksItemConfig";
        private const string DailyRewardConfig = "DALTALINDailyRewardItemConfig";
        private const string UNITY_CNB_DAILY_TASKS_DAY = "UNITY_CNB_DAILY_TASKS_DAY";
        private const string UNITY_CNB_DAILY_SCORE = "UNITY_CNB_DAILY_SCORE";
        private const string UNITY_CNB_DAILY_BLAST_BALLS = "UNITY_CNB_DAILY_BLAST_BALLS";
        private const string UNITY_CNB_DAILY_COMPLETE_LEVELS = "UNITY_CNB_DAILY_COMPLETE_LEVELS";
        private const string UNITY_CNB_DAILY_PLAY_TIMES = "UNITY_CNB_DAILY_PLAY_TIMES";
        private const string UNITY_CNB_DAILY_SPIN_TIMES = "UNITY_CNB_DAILY_SPIN_TIMES";
        private const string UNITY_CNB_DAILY_TASKS_STATUS = "UNITY_CNB_DAILY_TASKS_STATUS";
        private const string UNITY_CNB_DAILY_REWARD_DAY = "UNITY_CNB_DAILY_REWARD_DAY";
        private const string UNITY_CNB_DAILY_REWARD_GOT_DAY = "UNITY_CNB_DAILY_REWARD_GOT_DAY";
        // Written by CNBUpdateDataHelper on the first launch; game days count 24-hour blocks from it.
        private const string KEY_FIRST_ENTER_TIME = "first_enter_time";
        private const long DaySeconds = 60 * 60 * 24;

        private List<CNBDailyTasksItemModel> _dailyTasksList;
        private CNBDailyTasksItemModel _boxTask;
        private List<DALTALINDailyRewardItemModel> _dailyRewardList;

        public event Action OnCompleteTask;
        public event Action OnCountDownFinish;
        public event Action OnDailyTaskStatuChange;

        /// <summary>
        /// Counts down to the end of the current daily tasks day.
        /// </summary>
        public CountDownUtil countDown;

        public bool HasShowDailyRewardInWindowQueue { get; set; }

        private void Awake()
        {
            instance = this;
            // The Box row is the chest, not a task row; the others are the task list.
            var tasks = CNBDailyTasksItemModel.GetDailyTasksItemConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath(DailyTasksConfig));
            _boxTask = tasks.Find(t => t.Type == DailyTasksType.Box);
            _dailyTasksList = tasks.FindAll(t => t.Type != DailyTasksType.Box);
            _dailyRewardList = DALTALINDailyRewardItemModel.GetDailyRewardItemConfig(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath(DailyRewardConfig));
            CheckNewDay();
            countDown = gameObject.AddComponent<CountDownUtil>();
            countDown.OnCountDownFinish += () =>
            {
                ResetDailyTasks(GetValue(UNITY_CNB_DAILY_TASKS_DAY, 0) + 1);
                if (OnCountDownFinish != null)
                {
                    OnCountDownFinish();
                }
            };
            countDown.StartCountDown(RemainSecondsOfDay(GetValue(UNITY_CNB_DAILY_TASKS_DAY, 0)));
        }

        #region Daily tasks
        public List<CNBDailyTasksItemModel> DailyTasksList
        {
            get { return _dailyTasksList; }
        }

        public int DailyScore
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_SCORE); }
            set { SetDailyValue(UNITY_CNB_DAILY_SCORE, value); }
        }

        public int DailyBlastBalls
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_BLAST_BALLS); }
            set { SetDailyValue(UNITY_CNB_DAILY_BLAST_BALLS, value); }
        }

        public int DailyCompleteLevels
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_COMPLETE_LEVELS); }
            set { SetDailyValue(UNITY_CNB_DAILY_COMPLETE_LEVELS, value); }
        }

        public int DailyPlayTimes
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_PLAY_TIMES); }
            set { SetDailyValue(UNITY_CNB_DAILY_PLAY_TIMES, value); }
        }

        public int DailySpinTimes
        {
            get { return GetDailyValue(UNITY_CNB_DAILY_SPIN_TIMES); }
            set { SetDailyValue(UNITY_CNB_DAILY_SPIN_TIMES, value); }
        }

        /// <summary>
        /// Task and chest rewards are coin counts, each worth the current coin upgrade value.
        /// </summary>
        public int DailyTasksRewardCount(int baseReward)
        {
            return (int)(baseReward * CNBUpgradeManager.Instance.CurCoinProperty());
        }

        public int DailyTasksBoxRewardCount
        {
            get { return (int)_boxTask.Reward; }
        }

        public int DailyTasksConditionCount(DailyTasksType type)
        {
            CNBDailyTasksItemModel task = type == DailyTasksType.Box ? _boxTask : _dailyTasksList.Find(t => t.Type == type);
            return (int)task.Condition;
        }

        public DailyTasksStatus GetDailyTasksStatus(DailyTasksType type)
        {
            CheckNewDay();
            return (DailyTasksStatus)GetValue(UNITY_CNB_DAILY_TASKS_STATUS + type, (int)DailyTasksStatus.Ongoing);
        }

        public void SetDailyTasksStatu(DailyTasksType type, DailyTasksStatus status)
        {
            SaveValue(UNITY_CNB_DAILY_TASKS_STATUS + type, (int)status);
            if (OnDailyTaskStatuChange != null)
            {
                OnDailyTaskStatuChange();
            }
        }

        /// <summary>
        /// The caller pays the coins itself (after its particle effect); this only marks the task.
        /// </summary>
        public void OnGetDailyTaskReward(DailyTasksType type)
        {
            SetDailyTasksStatu(type, DailyTasksStatus.Received);
        }

        /// <summary>
        /// An ongoing task completes when its counter reaches its condition; the chest completes
        /// once every task is complete or received.
        /// </summary>
        public void CheckAllTaskStatu()
        {
            foreach (var task in _dailyTasksList)
            {
                if (GetDailyTasksStatus(task.Type) == DailyTasksStatus.Ongoing && GetTypeCount(task.Type) >= DailyTasksConditionCount(task.Type))
                {
                    SetDailyTasksStatu(task.Type, DailyTasksStatus.Complete);
                    if (OnCompleteTask != null)
                    {
                        OnCompleteTask();
                    }
                }
            }
            if (GetDailyTasksStatus(DailyTasksType.Box) == DailyTasksStatus.Ongoing && DailyTaskCompleteTimes == _dailyTasksList.Count)
            {
                SetDailyTasksStatu(DailyTasksType.Box, DailyTasksStatus.Complete);
                if (OnCompleteTask != null)
                {
                    OnCompleteTask();
                }
            }
        }

        /// <summary>
        /// True while a task or the chest waits to be claimed.
        /// </summary>
        public bool HasCompleteTask()
        {
            if (GetDailyTasksStatus(DailyTasksType.Box) == DailyTasksStatus.Complete)
            {
                return true;
            }
            return _dailyTasksList.Exists(t => GetDailyTasksStatus(t.Type) == DailyTasksStatus.Complete);
        }

        /// <summary>
        /// The badge shown on a home-screen entry button, placed at localPos inside parent.
        /// </summary>
        public GameObject CreatWidgetTip(Transform parent, Vector2 localPos)
        {
            GameObject tip = Instantiate(AssetUtils.GetView(FennoTroTypeConst.CNBUpgradeTagPoint), parent);
            tip.transform.localPosition = localPos;
            return tip;
        }

        public int DailyTaskCompleteTimes
        {
            get { return _dailyTasksList.FindAll(t => GetDailyTasksStatus(t.Type) != DailyTasksStatus.Ongoing).Count; }
        }
        #endregion

        #region Daily reward
        public List<DALTALINDailyRewardItemModel> DailyRewardList
        {
            get { return _dailyRewardList; }
        }

        /// <summary>
        /// 1-based day of the reward strip that is claimed next; after the last day it starts
        /// again at day 1. Moving it on is the claim, so it also stores the game day of the claim.
        /// </summary>
        public int DailyRewardDay
        {
            get { return GetValue(UNITY_CNB_DAILY_REWARD_DAY, 1); }
            set
            {
                SaveValue(UNITY_CNB_DAILY_REWARD_DAY, value > _dailyRewardList.Count ? 1 : value);
                SaveValue(UNITY_CNB_DAILY_REWARD_GOT_DAY, Singleton<CNBDataMananger>.Instance.GameDay);
            }
        }

        /// <summary>
        /// One reward per game day: due until a claim has been made on the current game day.
        /// </summary>
        public bool HasDailyReward()
        {
            return GetValue(UNITY_CNB_DAILY_REWARD_GOT_DAY, 0) < Singleton<CNBDataMananger>.Instance.GameDay;
        }

        public int DailyRewardCoinCount(float rewardCount)
        {
            return (int)(rewardCount * CNBUpgradeManager.Instance.CurCoinProperty());
        }
        #endregion

        #region Day
        /// <summary>
        /// The stored day only moves forward: a countdown that ran out during play is already ahead
        /// of GameDay until the next launch updates it.
        /// </summary>
        private void CheckNewDay()
        {
            int gameDay = Singleton<CNBDataMananger>.Instance.GameDay;
            if (gameDay > GetValue(UNITY_CNB_DAILY_TASKS_DAY, 0))
            {
                ResetDailyTasks(gameDay);
            }
        }

        private void ResetDailyTasks(int day)
        {
            SaveValue(UNITY_CNB_DAILY_TASKS_DAY, day);
            SaveValue(UNITY_CNB_DAILY_SCORE, 0);
            SaveValue(UNITY_CNB_DAILY_BLAST_BALLS, 0);
            SaveValue(UNITY_CNB_DAILY_COMPLETE_LEVELS, 0);
            SaveValue(UNITY_CNB_DAILY_PLAY_TIMES, 0);
            SaveValue(UNITY_CNB_DAILY_SPIN_TIMES, 0);
            foreach (DailyTasksType type in Enum.GetValues(typeof(DailyTasksType)))
            {
                SaveValue(UNITY_CNB_DAILY_TASKS_STATUS + type, (int)DailyTasksStatus.Ongoing);
            }
            if (countDown != null)
            {
                countDown.StartCountDown(RemainSecondsOfDay(day));
            }
            if (OnDailyTaskStatuChange != null)
            {
                OnDailyTaskStatuChange();
            }
        }

        /// <summary>
        /// Game day N ends N whole days after the first launch.
        /// </summary>
        private long RemainSecondsOfDay(int day)
        {
            long now = TimeUtils.GetCurrentUTSeconds();
            long firstEnterTime = long.Parse(PlayerPrefs.GetString(KEY_FIRST_ENTER_TIME, now.ToString()));
            return firstEnterTime + day * DaySeconds - now;
        }
        #endregion

        private int GetTypeCount(DailyTasksType type)
        {
            switch (type)
            {
                case DailyTasksType.Score:
                    return DailyScore;
                case DailyTasksType.BlastBalls:
                    return DailyBlastBalls;
                case DailyTasksType.CompleteLevels:
                    return DailyCompleteLevels;
                case DailyTasksType.PlayTimes:
                    return DailyPlayTimes;
                case DailyTasksType.SpinTimes:
                    return DailySpinTimes;
                default:
                    return 0;
            }
        }

        private int GetDailyValue(string key)
        {
            CheckNewDay();
            return GetValue(key, 0);
        }

        /// <summary>
        /// A counter change can complete a task, so the statuses are checked after every write.
        /// </summary>
        private void SetDailyValue(string key, int value)
        {
            CheckNewDay();
            SaveValue(key, value);
            CheckAllTaskStatu();
        }

        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
        }
    }
}
