// 游戏数据

using System;
using FennoTro;
using UnityEngine;
using System.Collections.Generic;

namespace CNBData
{
    /// <summary>
    /// A Unity component singleton for gameplay numbers: stored level counters kept through
    /// CNBPrefsHelper, plus effective fire speed and power that combine upgrade properties with
    /// time-limited multipliers.
    /// </summary>
    public class CNBGameData : MonoSingleton<CNBGameData>
    {
        private const string UNITY_CNB_BEST_SCORE = "UNITY_CNB_BEST_SCORE";
        public const string UNITY_CNB_SPEED_LEVEL = "UNITY_CNB_SPEED_LEVEL";
        public const string UNITY_CNB_POWER_LEVEL = "UNITY_CNB_POWER_LEVEL";
        public const string UNITY_CNB_COIN_LEVEL = "UNITY_CNB_COIN_LEVEL";
        private const string UNITY_CNB_OFFLINE_LEVEL = "UNITY_CNB_OFFLINE_LEVEL";
        private const string UNITY_CNB_GAME_LEVEL = "UNITY_CNB_GAME_LEVEL";
        private const string UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES = "UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES";
        private const string UNITY_CNB_GAME_GUIDE_TIMES = "UNITY_CNB_GAME_GUIDE_TIMES";
        private const string UNITY_CNB_HAS_UPGRADE_GUIDE = "UNITY_CNB_HAS_UPGRADE_GUIDE"; //是否显示升级引导
        private const string UNITY_CNB_HAS_SPIN_GUIDE = "UNITY_CNB_HAS_SPIN_GUIDE"; //是否显示转盘引导
        private const string UNITY_CNB_HAS_CANNON_GUIDE = "UNITY_CNB_HAS_CANNON_GUIDE"; //是否显示炮台引导
        private const int UNITY_CNB_DEFAULT_LEVEL = 1;
        public Action OnFireSpeedChange;
        public Action OnGameLevelChange;
        public Action OnHighScoreChange;
        public List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType> doubleFunctionTypeList=new List<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType>();

        /// <summary>
        /// Holds the last coin level read or written; it stays -1 until CurCoinLevel is first used.
        /// </summary>
        private int curCoinLevel = -1;
        private void Awake()
        {
            // Points the singleton instance at this component when Unity wakes it.
            instance = this;
        }

        /// <summary>
        /// Defaults to 1; the setter saves and then raises OnGameLevelChange.
        /// </summary>
        public int GameLevel
        {
            get { return GetValue(UNITY_CNB_GAME_LEVEL, UNITY_CNB_DEFAULT_LEVEL); }
            set
            {
                SaveValue(UNITY_CNB_GAME_LEVEL, value);
                if (OnGameLevelChange != null)
                {
                    OnGameLevelChange();
                }
            }
        }
        
        public int CurLevelPlayGameFailTimes
        {
            get { return GetValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, 0); }
            set { SaveValue(UNITY_CNB_CUR_LEVEL_PLAY_GAME_FAIL_TIMES, value); }
        }

        public int GameGuideTimes
        {
            get { return GetValue(UNITY_CNB_GAME_GUIDE_TIMES, 0); }
            set { SaveValue(UNITY_CNB_GAME_GUIDE_TIMES, value); }
        }

        public bool HasShowSpinGuide
        {
            get { return GetValue(UNITY_CNB_HAS_SPIN_GUIDE, false); }
            set { SaveValue(UNITY_CNB_HAS_SPIN_GUIDE, value); }
        }

        public bool HasShowCannonGuide
        {
            get { return GetValue(UNITY_CNB_HAS_CANNON_GUIDE, false); }
            set { SaveValue(UNITY_CNB_HAS_CANNON_GUIDE, value); }
        }

        public double CurFireSpeed
        {
            // Taken from CNBUpgradeManager on each read, with no multiplier applied.
            get { return Singleton<CNBUpgradeManager>.Instance.CurSpeedProperty(); }

        }

        public double CurFirePower
        {
            // The upgrade power property scaled by CNBGameDataSetting.BaseBulletFirePower.
            get { return Singleton<CNBUpgradeManager>.Instance.CurPowerProperty() * CNBGame.CNBGameDataSetting.BaseBulletFirePower; }
        }

        public int CurSpeedLevel
        {
            // Speed, power and coin level keys carry the cannon skin id as a suffix. Because
            // CurrentCannonSkinID returns 230, the key here is UNITY_CNB_SPEED_LEVEL230.
            get { return GetValue(UNITY_CNB_SPEED_LEVEL+Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID, UNITY_CNB_DEFAULT_LEVEL); }
            set { SaveValue(UNITY_CNB_SPEED_LEVEL+Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID, value); }
        }

        public int CurPowerLevel
        {
            get { return GetValue(UNITY_CNB_POWER_LEVEL+Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID, UNITY_CNB_DEFAULT_LEVEL); }
            set { SaveValue(UNITY_CNB_POWER_LEVEL +Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID, value); }
        }

        public int CurCoinLevel
        {
            get
            {
                curCoinLevel = GetValue(UNITY_CNB_COIN_LEVEL+Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID, UNITY_CNB_DEFAULT_LEVEL);
                return curCoinLevel;
            }
            set
            {
                SaveValue(UNITY_CNB_COIN_LEVEL+ Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID, value);
                curCoinLevel = value;
            }
        }

        /// <summary>
        /// Offline level uses a single key with no cannon suffix.
        /// </summary>
        public int CurOfflineLevel
        {
            get { return GetValue(UNITY_CNB_OFFLINE_LEVEL, UNITY_CNB_DEFAULT_LEVEL); }
            set { SaveValue(UNITY_CNB_OFFLINE_LEVEL, value); }
        }

        /// <summary>
        /// Stored and read as double.
        /// </summary>
        public double BestScore
        {
            get { return GetValue(UNITY_CNB_BEST_SCORE, 0d); }
            set
            {
                // This setter does not compare against the old score, and it fires
                // OnHighScoreChange on each assignment.
                SaveValue(UNITY_CNB_BEST_SCORE, value);
                if (OnHighScoreChange != null)
                {
                    OnHighScoreChange();
                }
            }
        }

        /// <summary>
        /// Each case raises its level by one through the property, so the new value is saved under
        /// the current key. Only fire_speed raises a callback, and any other enum value changes
        /// nothing.
        /// </summary>
        public void UpgradeFunction(CNBUpgradeManager.GameUpgradeType upgradeType)
        {
            switch (upgradeType)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    CurSpeedLevel++;
                    if (OnFireSpeedChange != null)
                    {
                        OnFireSpeedChange();
                    }
                    break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    CurPowerLevel++;
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    CurCoinLevel++;
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    CurOfflineLevel++;
                    break;
            }
        }

        public int GetGamingCurFireSpeed()
        {
            // Multiplies the upgraded speed by the current FireSpeed multiplier and truncates
            // toward zero, e.g. 45.5 × 2.0 gives 91.
            var addValue =
                MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance
                    .AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
            
            return  (int) (CurFireSpeed * addValue);
        }

        /// <summary>
        /// Maps effective fire speed to a count in steps: 500 and above gives 60, 200–499 gives 30,
        /// 100–199 gives 20, 50–99 gives 15, and anything lower gives 10. The checks run from the
        /// top, so 120 returns 20.
        /// </summary>
        public int GetLaunchBulletTimes()
        {
            var fireSpeed = GetGamingCurFireSpeed();
            if (fireSpeed>=500)
            {
                return 60;
            }
            if (fireSpeed>=200)
            {
                return 30;
            }
            if (fireSpeed>=100)
            {
                return 20;
            }

            if (fireSpeed >= 50)
            {
                return 15;
            }

            return 10;
        }

        /// <summary>
        /// Follows the same pattern as the fire speed method but returns a double without
        /// truncation.
        /// </summary>
        public double GetGamingCurFirePower()
        {
            var addValue =
                MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance
                    .AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Power);
            return  CurFirePower * addValue;
        }

        /// <summary>
        /// Same wrappers as in CNBDataMananger; storage details are handled by CNBPrefsHelper.
        /// </summary>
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
