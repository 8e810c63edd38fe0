/*
 * Tracks seconds of offline earnings and restores vitality across absences, using two saved time
 * stamps in seconds: one for the last coin collection and one for the last departure.
 * _curOfflineTime is set from the coin stamp on Init and on resume. It then grows by one each real
 * second through CountDownRewardTime, up to 24 hours, so it counts time since the last collection
 * both offline and online. Vitality gains one point per 180 real seconds through AddVIT while
 * running, and on resume one point per 180 seconds away, capped at 100. Init runs after Awake, and
 * CollectOfflineCoins resets the count and restarts the ticker.
 */
using System;
using System.Collections;
using EvveRix;
using CNBWindow;
using DG.Tweening;
using UnityEngine;

namespace CNBData
{
    public class CNBOfflineDataManager : MonoSingleton<CNBOfflineDataManager>
    {
        public const string UNITY_CNB_OFFLINE_COIN_TIME = "UNITY_CNB_OFFLINE_COIN_TIME";

        public const string UNITY_CNB_OFFLINE_TIME = "UNITY_CNB_OFFLINE_TIME";
        public const int OfflineEarningMaxTime = 24 * 60 * 60; //最大离线时间

        /// <summary>
        /// Absences of 70 seconds or less leave _curOfflineTime unchanged in CalculateOfflineCoins.
        /// </summary>
        private const int secondForOffline = 70;
        private int _curOfflineTime = 0;

        private Coroutine _addVitCoroutine;
        public int CurOfflineTime => _curOfflineTime;
        private Coroutine _rewardCoroutine;

        public Action OnRewardTimeCountDown;

        public void Init()
        {
            CalculateOfflineCoins();
            CalculateOfflineVIT();
            _rewardCoroutine = StartCoroutine(CountDownRewardTime());
        }

        private void Awake()
        {
            _addVitCoroutine = StartCoroutine(AddVIT());
        }

        private void OnDestroy()
        {
            Offline(); //添加unity销毁来保存
        }

        public bool HasOfflineCoins()
        {
            return OfflineCoins() > 0;
        }

        public int OfflineCoins()
        {
            // Integer division drops partial ten-second blocks first: 95 seconds gives 9 times the
            // upgrade's offline property.
            return Convert.ToInt32((_curOfflineTime / 10) * CNBUpgradeManager.Instance.CurOfflineProperty());
        }

        public void CollectOfflineCoins()
        {
            // Stamping now and restarting the ticker from zero makes the next reward count only
            // time after this collection.
            _curOfflineTime = 0;
            CNBPrefsHelper.Instance.SaveValue<string>(UNITY_CNB_OFFLINE_COIN_TIME,
                TimeUtils.GetCurrentUTSeconds().ToString());
            if (_rewardCoroutine != null)
            {
                StopCoroutine(_rewardCoroutine);
            }

            _rewardCoroutine = StartCoroutine(CountDownRewardTime());
        }

        public Vector2 GetOfflineRewardMultiple()
        {
            int value = 2;
            if (CNBGlobalFunctionSwitchManager.Instance.OfflineMultipleRewardSwitch)
            {
                // One step per five levels starting from 2: level 1 gives 2, level 6 gives 3, and
                // level 41 or above reaches the cap of 10. With the switch off, the first
                // component stays 2.
                value = (MonoSingleton<CNBGameData>.Instance.GameLevel - 1) / 5 + 2;
                value = value > 10 ? 10 : value;
            }

            return new Vector2(value, 2);
        }
        
        public int GetOfflineRemainTime()
        {
            // Seconds left before the 24-hour limit, never negative.
            return OfflineEarningMaxTime - _curOfflineTime > 0 ? OfflineEarningMaxTime - _curOfflineTime : 0;
        }

        #region 后台

        private void OnApplicationPause(bool pauseStatus) //离开
        {
            // Going to the background stops the per-180-second vitality ticker and stamps the
            // departure time, so the resume branch can credit the gap.
            if (pauseStatus)
            {
                if (_addVitCoroutine != null)
                {
                    StopCoroutine(_addVitCoroutine);
                    _addVitCoroutine = null;
                }

                Offline();
            }
            else//返回
            {
                if (_addVitCoroutine != null)
                {
                    StopCoroutine(_addVitCoroutine);
                    _addVitCoroutine = null;
                }

                _addVitCoroutine = StartCoroutine(AddVIT());
                CalculateOfflineVIT();
                // A resume that follows an ad does not recount coins; it only clears the ad flag.
                if (!Singleton<CNBADShowManager>.Instance.IsAdShowing)
                {
                    CalculateOfflineCoins();
                }
                else
                {
                    Singleton<CNBADShowManager>.Instance.IsAdShowing = false;
                }
            }
        }

        public static bool IsOnlyMainView()
        {
            // True only when the home view is open and none of the three listed top views is.
            if (Singleton<CNBNormalWindow>.Instance.CheckView("HomeView/PNBHomeView") &&
                !Singleton<CNBTopWindow>.Instance.CheckView("CNBSettingView") &&
                !Singleton<CNBTopWindow>.Instance.CheckView("PNBLeaveGameView") &&
                !Singleton<CNBTopWindow>.Instance.CheckView("PNBUpgradeGuideView"))
            {
                return true;
            }

            return false;
        }

        void CalculateOfflineCoins()
        {
            long now = TimeUtils.GetCurrentUTSeconds();
            long savedTime = long.Parse(PlayerPrefs.GetString(UNITY_CNB_OFFLINE_COIN_TIME, now.ToString()));
            // With no saved stamp the default equals now, so the first run stores it and the gap
            // below is zero.
            if (savedTime == now)
            {
                //这个表示刚进游戏，需要保存一下下次离开游戏的时间节点
                CNBPrefsHelper.Instance.SaveValue<string>(UNITY_CNB_OFFLINE_COIN_TIME, now.ToString());
            }

            long offlineTime = now - savedTime;
            if (offlineTime > secondForOffline)
            {
                // The stored count is replaced, not added to: collected at T and returning at
                // T+1000 gives 1000, and anything over 86400 becomes 86400.
                _curOfflineTime = (int)(offlineTime > OfflineEarningMaxTime ? OfflineEarningMaxTime : offlineTime);
            }
        }

        void CalculateOfflineVIT()
        {
            long now = TimeUtils.GetCurrentUTSeconds();
            long savedTime = long.Parse(PlayerPrefs.GetString(UNITY_CNB_OFFLINE_TIME, now.ToString()));
            // Example: 1000 seconds away gives floor(5.55) = 5 points, added only when vitality is
            // under 100 and capped there.
            int recoverVIT = Mathf.FloorToInt((now - savedTime) / 180f);
            int vitality = CNBDataMananger.Instance.Vitality;
            if (vitality < 100)
            {
                vitality += recoverVIT;
                vitality = vitality > 100 ? 100 : vitality;
                CNBDataMananger.Instance.Vitality = vitality;
            }

            // The absence is now counted, so a later resume without a pause grants nothing for it.
            Offline();
        }

        void Offline()
        {
            CNBPrefsHelper.Instance.SaveValue<string>(UNITY_CNB_OFFLINE_TIME, TimeUtils.GetCurrentUTSeconds().ToString());
        }

        IEnumerator AddVIT()
        {
            while (true)
            {
                yield return new WaitForSecondsRealtime(180f);
                int vitality = CNBDataMananger.Instance.Vitality;
                if (vitality < 100)
                {
                    vitality += 1;
                    vitality = vitality > 100 ? 100 : vitality;
                    CNBDataMananger.Instance.Vitality = vitality;
                }
            }
        }

        IEnumerator CountDownRewardTime()
        {
            // Fires the callback, then adds a second. The loop ends at the 24-hour cap, after
            // which only CollectOfflineCoins restarts counting.
            while (_curOfflineTime < OfflineEarningMaxTime)
            {
                if (OnRewardTimeCountDown != null)
                {
                    OnRewardTimeCountDown.Invoke();
                }

                _curOfflineTime++;
                yield return new WaitForSecondsRealtime(1);
            }
        }

        #endregion
    }
}
