/*
 * Keeps seven timed boosts, each with a persisted remaining-seconds value and a lazily created
 * CountDownUtil child object that ticks it while the game runs. Remaining time is stored as a
 * string per type. Whenever a live countdown exists, CheckStorageAndDiscRemainTimes copies its
 * value over the stored one, so the countdown wins. AddAdditionFunctionTime grants minutes,
 * AdditionFunctionValue turns an active boost into a multiplier, and the Stop, Clear and Start-all
 * methods pause, zero or resume every type. On pause or destruction, each type's remaining time
 * and a current-time stamp are saved, and StartCheckCountDown subtracts the time since that stamp
 * when it runs.
 */
using System;
using CNBWindow;
using System.Collections.Generic;
using EvveRix;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CNBData
{
    public class CNBTimeLimitAdditionFunctionManager : MonoSingleton<CNBTimeLimitAdditionFunctionManager>
    {
        /// <summary>
        /// Prefix for each type's saved remaining seconds; the enum name is appended, giving one
        /// key per boost.
        /// </summary>
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME =
            "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME";

        /// <summary>
        /// Prefix for each type's saved pause stamp in seconds, also suffixed by the enum name.
        /// </summary>
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME =
            "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME";

        /// <summary>
        /// At most one countdown per type; entries are added by CheckCountDown and never removed
        /// here.
        /// </summary>
        private Dictionary<DoubleFunctionType, CountDownUtil> _countDownContainer =
            new Dictionary<DoubleFunctionType, CountDownUtil>();

        /// <summary>
        /// Each name suffixes the two storage keys, so renaming a member makes its earlier saved
        /// values unreachable.
        /// </summary>
        public enum DoubleFunctionType
        {
            FireSpeed,
            Power,
            Coins,
            ReducePlaneSpeed,
            ReduceBrickSpeed,
            AddBrickSpeed,
            AddBrickSize,
        }

        /// <summary>
        /// Forwarded from each countdown tick with the type and its remaining value, and sent once
        /// by AddAdditionFunctionTime when no countdown is refreshed.
        /// </summary>
        public event Action<DoubleFunctionType, long> OnAdditionFunctionRemainTimeChange;
        /// <summary>
        /// Sent once when a countdown finishes, tagged with its type.
        /// </summary>
        public event Action<DoubleFunctionType> OnAdditionFunctionFinish;
        /// <summary>
        /// Sent with the full duration in seconds when a boost goes from inactive to active, or
        /// when StartCheckCountDown finds time left.
        /// </summary>
        public event Action<DoubleFunctionType, long> OnAdditionFunctionStart;

        /// <summary>
        /// Has no body; countdowns are created on demand by the add and start paths.
        /// </summary>
        public void Init()
        {
        }

        #region 私有
        /// <summary>
        /// Example: 300 seconds saved and a pause stamp 120 seconds ago leaves 180; a stamp 400
        /// seconds ago leaves 0. A type never paused reads its stamp as now, so nothing is
        /// deducted.
        /// </summary>
        void StartCheckCountDown(DoubleFunctionType type)
        {
            //先减掉离线时间
            long pauseTime = GetAdditionFunctionOfflineTimeDisc(type);
            // Seconds that have passed since the saved pause.
            long elapsedTime = TimeUtils.GetCurrentUTSeconds() - pauseTime;
            long remainTime = AdditionFunctionRemainSeconds(type);
            // Only a stamp in the past counts; a stamp equal to or after now leaves the stored
            // time alone.
            if (elapsedTime > 0)
            {
                if (elapsedTime > remainTime)
                {
                    SetAdditionFunctionRemainTimeDisc(type, 0);
                }
                else
                {
                    SetAdditionFunctionRemainTimeDisc(type, remainTime - elapsedTime);
                }
            }

            //检查时间开始倒计时
            remainTime = AdditionFunctionRemainSeconds(type);
            // Only a boost with time left announces itself and gets a running countdown.
            if (remainTime > 0)
            {
                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log($"[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : {type}");
                    OnAdditionFunctionStart.Invoke(type, remainTime);
                }

                CheckCountDown(type);
            }
        }

        void CheckCountDown(DoubleFunctionType type)
        {
            long remainTime = AdditionFunctionRemainSeconds(type);
            if (remainTime > 0)
            {
                // An existing countdown is simply restarted from the synced remaining time.
                if (_countDownContainer.ContainsKey(type))
                {
                    _countDownContainer[type].StartCountDown(remainTime);
                }
                else
                {
                    // A named object is put under this manager so each countdown lives as its
                    // child.
                    GameObject gameObject = new GameObject()
                    {
                        name = $"CNBTimeLimitAdditionFunctionManager_{type}"
                    };
                    // Parenting with worldPositionStays false keeps the child under this object,
                    // so it is destroyed along with this manager's object.
                    gameObject.transform.SetParent(this.gameObject.transform, false);

                    CountDownUtil util = gameObject.AddComponent<CountDownUtil>();
                    // The handlers capture type, so each countdown reports under its own boost.
                    util.OnCountDown += (l) =>
                    {
                        if (OnAdditionFunctionRemainTimeChange != null)
                        {
                            OnAdditionFunctionRemainTimeChange(type, l);
                        }
                    };
                    util.OnCountDownFinish += () =>
                    {
                        Debug.Log($"[CNBTimeLimitAdditionFunctionManager] : OnCountDownFinish type : {type}");
                        if (OnAdditionFunctionFinish != null)
                        {
                            OnAdditionFunctionFinish(type);
                        }
                    };
                    _countDownContainer.Add(type, util);
                    util.StartCountDown(remainTime);
                }
            }
        }
        #endregion

        /// <summary>
        /// Stops only countdowns that still have time, saving their live remaining seconds first;
        /// types without a countdown keep their stored value.
        /// </summary>
        public void StopAllAdditionFunctionCountDown()
        {
            StopAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StopAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StopAdditionFunctionCountDown(DoubleFunctionType.Power);
            StopAdditionFunctionCountDown(DoubleFunctionType.ReducePlaneSpeed);
            StopAdditionFunctionCountDown(DoubleFunctionType.ReduceBrickSpeed);
            StopAdditionFunctionCountDown(DoubleFunctionType.AddBrickSize);
            StopAdditionFunctionCountDown(DoubleFunctionType.AddBrickSpeed);
        }

        /// <summary>
        /// Zeroes every type's stored time and halts any running countdown at zero.
        /// </summary>
        public void ClearAllAdditionFunctionCountDown()
        {
            ClearAdditionFunctionCountDown(DoubleFunctionType.Coins);
            ClearAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            ClearAdditionFunctionCountDown(DoubleFunctionType.Power);
            ClearAdditionFunctionCountDown(DoubleFunctionType.ReducePlaneSpeed);
            ClearAdditionFunctionCountDown(DoubleFunctionType.ReduceBrickSpeed);
            ClearAdditionFunctionCountDown(DoubleFunctionType.AddBrickSize);
            ClearAdditionFunctionCountDown(DoubleFunctionType.AddBrickSpeed);
        }

        /// <summary>
        /// Types with a countdown restart from their live remaining time; others get one only if
        /// their stored time is above zero.
        /// </summary>
        public void StartAllAdditionFunctionCountDown()
        {
            StartAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StartAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StartAdditionFunctionCountDown(DoubleFunctionType.Power);
            StartAdditionFunctionCountDown(DoubleFunctionType.ReducePlaneSpeed);
            StartAdditionFunctionCountDown(DoubleFunctionType.ReduceBrickSpeed);
            StartAdditionFunctionCountDown(DoubleFunctionType.AddBrickSize);
            StartAdditionFunctionCountDown(DoubleFunctionType.AddBrickSpeed);
        }

        void StopAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if (_countDownContainer.ContainsKey(type))
            {
                // A countdown already at zero is neither saved nor stopped.
                if (_countDownContainer[type].GetRemainTime() > 0)
                {
                    SetAdditionFunctionRemainTimeDisc(type, _countDownContainer[type].GetRemainTime());
                    _countDownContainer[type].StopCountDown(false);
                }
            }
        }

        void ClearAdditionFunctionCountDown(DoubleFunctionType type)
        {
            // The stored time is cleared even for a type that has no countdown yet.
            SetAdditionFunctionRemainTimeDisc(type, 0);
            if (_countDownContainer.ContainsKey(type))
            {
                if (_countDownContainer[type].GetRemainTime() > 0)
                {
                    _countDownContainer[type].StopCountDown(true);
                    _countDownContainer[type].SetRemainTime(0);
                }
            }
        }

        void StartAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if (_countDownContainer.ContainsKey(type))
            {
                // The synced value is the countdown's own remaining time, so this resumes where it
                // stopped.
                long remain = CheckStorageAndDiscRemainTimes(type);
                _countDownContainer[type].StartCountDown(remain);
            }
            else
            {
                CheckCountDown(type);
            }
        }

        /// <summary>
        /// Also writes a live countdown's value into storage as a side effect of reading.
        /// </summary>
        public long AdditionFunctionRemainSeconds(DoubleFunctionType type)
        {
            return CheckStorageAndDiscRemainTimes(type);
        }

        public float AdditionFunctionValue(DoubleFunctionType type)
        {
            // Inactive boosts return 1; active ones return a fixed factor, for example 2 for Coins
            // and 0.33 for ReduceBrickSpeed.
            float value = 1;
            long remain = AdditionFunctionRemainSeconds(type);
            if (remain > 0)
            {
                switch (type)
                {
                    case DoubleFunctionType.FireSpeed:
                        value = 5f;
                        break;
                    case DoubleFunctionType.Power:
                        value = 5f;
                        break;
                    case DoubleFunctionType.Coins:
                        value = 2f;
                        break;
                    case DoubleFunctionType.ReduceBrickSpeed:
                        value = 0.33f;
                        break;
                    case DoubleFunctionType.ReducePlaneSpeed:
                        value = 20f;
                        break;
                    case DoubleFunctionType.AddBrickSize:
                        value = 1.33f;
                        break;
                    case DoubleFunctionType.AddBrickSpeed:
                        value = 1.33f;
                        break;
                    default:
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// count is in minutes: 1.5 adds 90 seconds, so 90 remaining becomes 180. With nothing
        /// remaining, the boost starts at 90 and OnAdditionFunctionStart fires.
        /// </summary>
        public void AddAdditionFunctionTime(DoubleFunctionType type, float count, bool needCountDown = true)
        {
            long remain = AdditionFunctionRemainSeconds(type);
            if (remain > 0)
            {
                // The sum is truncated to whole seconds by the long cast.
                SaveTimeToDiscAndRefreshCountDown(type, (long) (remain + count * 60f), needCountDown);
                Debug.Log($"[CNBTimeLimitAdditionFunctionManager] : add time {AdditionFunctionRemainSeconds(type)}");
            }
            else
            {
                SaveTimeToDiscAndRefreshCountDown(type, (long) (count * 60f), needCountDown);
                Debug.Log($"[CNBTimeLimitAdditionFunctionManager] : set time {AdditionFunctionRemainSeconds(type)}");
                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log($"[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : {type}");
                    OnAdditionFunctionStart.Invoke(type, (long) (count * 60f));
                }
            }

            // With needCountDown false, the time is stored and set on any countdown without
            // starting it, and listeners get one remaining-time update.
            if (needCountDown)
            {
                CheckCountDown(type);
            }
            else
            {
                if (OnAdditionFunctionRemainTimeChange != null)
                {
                    OnAdditionFunctionRemainTimeChange.Invoke(type, AdditionFunctionRemainSeconds(type));
                }
            }
        }

        /// <summary>
        /// Example: stored 500 while the countdown shows 320 returns 320 and overwrites the stored
        /// value with 320.
        /// </summary>
        long CheckStorageAndDiscRemainTimes(DoubleFunctionType type)
        {
            //保证storage 和disc的时间一致，storage有倒计时的情况，已storage时间为准
            long discDuration = GetAdditionFunctionRemainTimeDisc(type);
            if (_countDownContainer.ContainsKey(type))
            {
                long countDownRemain = _countDownContainer[type].GetRemainTime();
                // Storage always follows a live countdown, including a finished one at zero.
                SetAdditionFunctionRemainTimeDisc(type, countDownRemain);
                discDuration = countDownRemain;
            }

            return discDuration;
        }

        /// <summary>
        /// needFresh true restarts an existing countdown at the new time; false only sets its
        /// value. With no countdown, only the saved value changes.
        /// </summary>
        void SaveTimeToDiscAndRefreshCountDown(DoubleFunctionType type, long time, bool needFresh = true)
        {
            SetAdditionFunctionRemainTimeDisc(type, time);
            if (_countDownContainer.ContainsKey(type))
            {
                if (needFresh)
                {
                    _countDownContainer[type].StartCountDown(time);
                }
                else
                {
                    _countDownContainer[type].SetRemainTime(time);
                }
            }
        }
        
        /// <summary>
        /// Only the pause side is handled; resuming does not read the stamps back here.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus) //离开
        {
            if (pauseStatus)
            {
                ApplicationQuit();
            }
        }

        /// <summary>
        /// For each of the seven types, syncs live remaining time to storage before stamping now,
        /// so StartCheckCountDown can later subtract the time spent away.
        /// </summary>
        void ApplicationQuit()
        {
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.Coins);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.Coins, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.FireSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.FireSpeed, TimeUtils.GetCurrentUTSeconds());

            CheckStorageAndDiscRemainTimes(DoubleFunctionType.Power);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.Power, TimeUtils.GetCurrentUTSeconds());
            
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.ReduceBrickSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.ReduceBrickSpeed, TimeUtils.GetCurrentUTSeconds());
            
            
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.ReducePlaneSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.ReducePlaneSpeed, TimeUtils.GetCurrentUTSeconds());
            
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.AddBrickSize);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.AddBrickSize, TimeUtils.GetCurrentUTSeconds());
            
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.AddBrickSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.AddBrickSpeed, TimeUtils.GetCurrentUTSeconds());
        }

        /// <summary>
        /// Saves the same remaining times and stamps as a pause does.
        /// </summary>
        private void OnDestroy()
        {
            ApplicationQuit();
        }

        #region 存储类接口
        /// <summary>
        /// Values are kept as decimal strings through CNBPrefsHelper and parsed back with
        /// long.Parse.
        /// </summary>
        void SetAdditionFunctionRemainTimeDisc(DoubleFunctionType type, long value)
        {
            SaveValue<string>(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, value.ToString());
        }

        long GetAdditionFunctionRemainTimeDisc(DoubleFunctionType type)
        {
            // Missing keys read as 0, meaning no active boost.
            return long.Parse(GetValue<string>(
                UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, 0.ToString()));
        }

        void SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type, long value)
        {
            SaveValue<string>(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, value.ToString());
        }

        long GetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type)
        {
            // Reads PlayerPrefs directly with now as the default, so an unstamped type reports
            // zero elapsed time.
            return long.Parse(PlayerPrefs.GetString(
                UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type,
                TimeUtils.GetCurrentUTSeconds().ToString()));
        }

        void SaveValue<T>(string key, T value)
        {
            CNBPrefsHelper.Instance.SaveValue<T>(key, value);
        }

        T GetValue<T>(string key, T defaultValue)
        {
            return CNBPrefsHelper.Instance.GetValue<T>(key, defaultValue);
        }

        #endregion
    }
}
