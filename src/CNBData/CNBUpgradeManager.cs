/*
 * Loads four per-level upgrade tables (speed, power, coin and offline earnings) and answers cost,
 * property and max-level questions from them. Each table is a dictionary keyed by level. Lookups
 * read the level either from CNBGameData's current levels or from a per-skin prefs key. The class
 * also picks which upgrade to offer for free under two remote-configured triggers, "nature" and
 * "after several coin upgrades". Those choices read daily counters, last-shown times and
 * last-shown types through CNBDataMananger. Init must run before any lookup; until then every
 * table is the empty dictionary created here, and indexing it throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CNBGame;
using CNBUtil;

namespace CNBData
{
    public class CNBUpgradeManager : Singleton<CNBUpgradeManager>
    {
        private const int MaxLevel = 200;

        /// <summary>
        /// Keyed by upgrade level. InitSpeedConfig replaces the whole dictionary, so a caller that
        /// cached SpeedConfigDic before Init still holds the old empty instance.
        /// </summary>
        private Dictionary<int,CNBUpgradePropertyModel> _speedConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();

        /// <summary>
        /// Returns the live reference, so callers can change the table the cost and property
        /// lookups read.
        /// </summary>
        public Dictionary<int,CNBUpgradePropertyModel> SpeedConfigDic {
            get {
                return _speedConfigDic;
            }
        }

        /// <summary>
        /// Same shape as the speed table: keyed by level and replaced wholesale by its own Init
        /// method.
        /// </summary>
        private Dictionary<int,CNBUpgradePropertyModel> _powerConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
        private Dictionary<int,CNBUpgradePropertyModel> _coinConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();
        private Dictionary<int,CNBUpgradePropertyModel> _offlineConfigDic = new Dictionary<int, CNBUpgradePropertyModel>();

        /// <summary>
        /// Indexes the speed table by CNBGameData.CurSpeedLevel. A level with no entry, for example
        /// one past the last loaded level, throws KeyNotFoundException rather than returning a
        /// default.
        /// </summary>
        public int CurSpeedCost()
        {
            return _speedConfigDic [MonoSingleton<CNBGameData>.Instance.CurSpeedLevel].Cost;
        }

        public int CurPowerCost()
        {
            return _powerConfigDic [MonoSingleton<CNBGameData>.Instance.CurPowerLevel].Cost;
        }

        public int CurCoinCost()
        {
            return _coinConfigDic [MonoSingleton<CNBGameData>.Instance.CurCoinLevel].Cost;
        }

        public int CurOfflineCost()
        {
            return _offlineConfigDic [MonoSingleton<CNBGameData>.Instance.CurOfflineLevel].Cost;
        }

        /// <summary>
        /// Reads the level from prefs rather than from CNBGameData, using key
        /// "UNITY_CNB_SPEED_LEVEL" plus the id and defaulting to 1 when unset. For id 3 the key is
        /// "UNITY_CNB_SPEED_LEVEL3", and a fresh install yields the level-1 cost.
        /// </summary>
        public int GetSpeedCost(int id)
        {
            int level = Singleton<CNBPrefsHelper>.Instance.GetValue("UNITY_CNB_SPEED_LEVEL"+id,1);
            return _speedConfigDic [level].Cost;
        }

        /// <summary>
        /// Same pattern with key "UNITY_CNB_POWER_LEVEL" plus id, default level 1.
        /// </summary>
        public int GetPowerCost(int id)
        {
            int level = Singleton<CNBPrefsHelper>.Instance.GetValue("UNITY_CNB_POWER_LEVEL"+id,1);
            return _powerConfigDic [level].Cost;
        }

        /// <summary>
        /// Same pattern with key "UNITY_CNB_COIN_LEVEL" plus id, default level 1.
        /// </summary>
        public int GetCoinCost(int id)
        {
            int level = Singleton<CNBPrefsHelper>.Instance.GetValue("UNITY_CNB_COIN_LEVEL"+id,1);
            return _coinConfigDic [level].Cost;
        }

        /// <summary>
        /// Returns the table's Property value for the current level, with the same missing-key
        /// behaviour as the cost lookups.
        /// </summary>
        public double CurSpeedProperty()
        {
            return _speedConfigDic [MonoSingleton<CNBGameData>.Instance.CurSpeedLevel].Property;
        }

        public double CurPowerProperty()
        {
            return _powerConfigDic [MonoSingleton<CNBGameData>.Instance.CurPowerLevel].Property;
        }

        public double CurCoinProperty()
        {
            return _coinConfigDic [MonoSingleton<CNBGameData>.Instance.CurCoinLevel].Property;
        }

        public double CurOfflineProperty()
        {
            return _offlineConfigDic [MonoSingleton<CNBGameData>.Instance.CurOfflineLevel].Property;
        }

        /// <summary>
        /// Each call replaces only its own table, so every cost, property and max-level method
        /// depends on this having run first.
        /// </summary>
        public void Init()
        {
            InitCoinConfig();
            InitOfflineConfig();
            InitPowerConfig();
            InitSpeedConfig();
        }


        /// <summary>
        /// The base config name first passes through AdjustResourcePath. The result is then parsed
        /// by CNBPropertyModelManager into the level-keyed dictionary.
        /// </summary>
        private void InitSpeedConfig()
        {
            _speedConfigDic = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradeSpeedConfig"));
        }

        private void InitPowerConfig()
        {
            _powerConfigDic = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradePowerConfig"));
        }

        private void InitCoinConfig()
        {
            _coinConfigDic = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradeCoinConfig"));
        }

        private void InitOfflineConfig()
        {
            _offlineConfigDic = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBUpgradeOfflineConfig"));
        }

        /// <summary>
        /// Treats the entry count as the highest level, which matches the keys only when they run
        /// from 1 to Count without gaps.
        /// </summary>
        public int GetSpeedMaxLevel()
        {
            return _speedConfigDic.Count;
        }

        public int GetPowerMaxLevel()
        {
            return _powerConfigDic.Count;
        }

        public int GetEarnCoinMaxLevel()
        {
            return _coinConfigDic.Count;
        }

        public int GetOfflineMaxLevel()
        {
            return _offlineConfigDic.Count;
        }

        /// <summary>
        /// Member names are saved as strings and read back with Enum.Parse, so renaming a member
        /// makes older saved values throw ArgumentException on parse.
        /// </summary>
        public enum GameUpgradeType
        {
            none,
            fire_speed,
            fire_power,
            coins,
            offline_earnings
        }

        /// <summary>
        /// Chooses the "nature" free upgrade, or none. It returns none when the remote config is
        /// absent, the requirement is unmet, today's cap is reached or the interval has not passed.
        /// It reads the last time, last type and daily count but writes none of them, so the caller
        /// must record the offer.
        /// </summary>
        public GameUpgradeType GetVideoGameUpgradeType(){

            GameUpgradeType resultType = GameUpgradeType.none;

            var config = GiftClient.GiftConfigCache.Instance.RemoteConfig;
            if (config != null) {
                var function_item_config = config.misc_config?.free_upgrade_function_item_config;
                if (function_item_config != null) {
                    var nature_effect_requirement = function_item_config.nature.effect_requirement;
                    var nature_appear_config = function_item_config.nature.appear_config;
                    var nature_appear_weight = function_item_config.nature.appear_weight;

                    int cur_day_play_times = Singleton<CNBDataMananger>.Instance.CurDayPlayGames;
                    UnityEngine.Debug.Log("[CNBUpgradeManager] : cur_day_play_times " + cur_day_play_times);
                    // With a requirement, both thresholds must be met. Example: level 5 and 3
                    // plays required, with GameLevel 6 and 2 plays today, fails. A null
                    // requirement always passes.
                    if ((nature_effect_requirement != null && MonoSingleton<CNBGameData>.Instance.GameLevel >= nature_effect_requirement.level && cur_day_play_times >= nature_effect_requirement.cur_day_play_games) || (nature_effect_requirement == null)) {
                        long lastTimestamp = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastTime (UpgradeConsumeType.nature.ToString ());
                        string lastShowType = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastType (UpgradeConsumeType.nature.ToString ());
                     
                        // Elapsed seconds become minutes. Example: 5400 seconds gives 90.0, which
                        // passes an intervalMinutes of 60.
                        float minutes = (TimeUtils.GetCurrentUTSeconds () - lastTimestamp)/60.0f;
                        UnityEngine.Debug.Log("[CNBUpgradeManager] : Last show free upgrade has gun --> " + minutes + " minutes");
                        UnityEngine.Debug.Log("[CNBUpgradeManager] : Last show free upgrade type " + lastShowType);
                        int curDayFreeUpgradeTimes = Singleton<CNBDataMananger>.Instance.GetCurDayFreeUpgradeTimes (UpgradeConsumeType.nature.ToString());
                        UnityEngine.Debug.Log("[CNBUpgradeManager] : curDayFreeUpgradeTimes " + curDayFreeUpgradeTimes);
                        // The coin trigger's last type is read too, so the offer chosen here can
                        // avoid repeating it.
                        string lastShowTypeByCoins = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastType (UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString ());
                        GameUpgradeType lastTypeByCoins = GameUpgradeType.none;
                        if (string.IsNullOrEmpty (lastShowTypeByCoins)) {
                            lastTypeByCoins = GameUpgradeType.none;
                        } else {
                            // Enum.Parse throws on a stored string that names no GameUpgradeType
                            // member.
                            lastTypeByCoins =(GameUpgradeType)Enum.Parse (typeof(GameUpgradeType), lastShowTypeByCoins);
                        }

                        GameUpgradeType lastType = GameUpgradeType.none;
                        if (string.IsNullOrEmpty (lastShowType)) {
                            lastType = GameUpgradeType.none;
                        } else {
                            lastType = (GameUpgradeType)Enum.Parse (typeof(GameUpgradeType), lastShowType);
                        }

                        // Both limits must hold. Example: with max_times 3, a third offer today
                        // blocks a fourth whatever the elapsed minutes.
                        if(curDayFreeUpgradeTimes < nature_appear_config.max_times && minutes >= nature_appear_config.intervalMinutes){
                            // Upgrade types join in a chain: fire_speed always, fire_power once
                            // speed is above 1, coins once power is above 1, offline_earnings once
                            // coin level is above 1. The config field is read under its own name,
                            // fire_spped.
                            var weightDic = new Dictionary<string, float> ();
                            weightDic.Add (GameUpgradeType.fire_speed.ToString (), nature_appear_weight.fire_spped);
                            if (MonoSingleton<CNBGameData>.Instance.CurSpeedLevel > 1) {
                                weightDic.Add (GameUpgradeType.fire_power.ToString (), nature_appear_weight.fire_power);
                            }
                            if (MonoSingleton<CNBGameData>.Instance.CurPowerLevel > 1) {
                                weightDic.Add (GameUpgradeType.coins.ToString (), nature_appear_weight.coins);
                            }
                            if (MonoSingleton<CNBGameData>.Instance.CurCoinLevel > 1) {
                                weightDic.Add (GameUpgradeType.offline_earnings.ToString (), nature_appear_weight.offline_earnings);
                            }
                            // Neither trigger has a recorded type, so nothing is excluded and
                            // fire_speed is passed as the fallback key.
                            if (lastType == GameUpgradeType.none && lastTypeByCoins == GameUpgradeType.none) {
                                resultType = (GameUpgradeType)Enum.Parse (typeof(GameUpgradeType), CNBHitTarggetByWeightUtil.Grab (weightDic, GameUpgradeType.fire_speed.ToString ()));
                            } else if ((lastType == GameUpgradeType.none && lastTypeByCoins != GameUpgradeType.none)||( lastType != GameUpgradeType.none && lastTypeByCoins == GameUpgradeType.none)
                            || (lastType != GameUpgradeType.none && lastTypeByCoins != GameUpgradeType.none && lastTypeByCoins == lastType)) {
                                // This branch covers exactly one recorded type, or two equal ones.
                                // In both cases that single type is removed. Example: lastType
                                // coins and no coin-trigger type removes "coins".
                                GameUpgradeType upgradeType = lastType;
                                if (lastTypeByCoins != GameUpgradeType.none) {
                                    upgradeType = lastTypeByCoins;
                                }
                                weightDic.Remove (upgradeType.ToString ());
                                // The fallback key is a random remaining entry; with none left
                                // there is no offer.
                                resultType = (GameUpgradeType)Enum.Parse (typeof(GameUpgradeType), CNBHitTarggetByWeightUtil.Grab (weightDic, weightDic.Count == 0 ? GameUpgradeType.none.ToString () : weightDic.ToList () [UnityEngine.Random.Range (0, weightDic.Count)].Key));
                            } else {
                                // Both earlier types differ, so both are dropped before choosing;
                                // with none left there is no offer.
                                weightDic.Remove (lastType.ToString ());
                                weightDic.Remove (lastTypeByCoins.ToString ());
                                resultType = (GameUpgradeType)Enum.Parse (typeof(GameUpgradeType), CNBHitTarggetByWeightUtil.Grab (weightDic, weightDic.Count == 0 ? GameUpgradeType.none.ToString () : weightDic.ToList () [UnityEngine.Random.Range (0, weightDic.Count)].Key));
                            }

                        }
                    }
                }
            }
            UnityEngine.Debug.Log("[CNBUpgradeManager] : upgrade type -> " + resultType);
            return resultType;
        }

        /// <summary>
        /// Used for the coin trigger. A type already recorded for this trigger is returned at once,
        /// with no check of count, config or limits. Otherwise it returns curUpgradeType only when
        /// the count exceeds 3 and the config, requirement, daily cap and interval all pass. It
        /// then saves that type as the last one but does not write the time or the daily count.
        /// </summary>
        public GameUpgradeType CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(int continuousUpgradeCurItemByCoinsTimes,GameUpgradeType curUpgradeType){
            GameUpgradeType resultType = GameUpgradeType.none;

            string lastShowTypeByCoins = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastType (UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString ());
            // The new-day reset in CNBUpdateDataHelper clears only the nature type, so a recorded
            // coin-trigger type keeps being returned until it is cleared.
            if (!string.IsNullOrEmpty (lastShowTypeByCoins)) {
                GameUpgradeType lastTypeByCoins = GameUpgradeType.none;
                lastTypeByCoins = (GameUpgradeType)Enum.Parse (typeof(GameUpgradeType), lastShowTypeByCoins);
                if (lastTypeByCoins != GameUpgradeType.none) {
                    UnityEngine.Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes : lastType -> " + lastTypeByCoins);
                    return lastTypeByCoins;
                }
            }
            UnityEngine.Debug.Log("[CNBUpgradeManager] : continuousUpgradeCurItemByCoinsTimes " + continuousUpgradeCurItemByCoinsTimes);
            // Example: 3 consecutive coin upgrades returns none, while 4 goes on to the config
            // checks.
            if (continuousUpgradeCurItemByCoinsTimes <= 3) {
                return GameUpgradeType.none;
            }
            var config = GiftClient.GiftConfigCache.Instance.RemoteConfig;
            if (config != null) {
                
                var function_item_config = config.misc_config?.free_upgrade_function_item_config;
                if (function_item_config != null) {
               
                    var by_coins_effect_requirement = function_item_config.after_upgrade_use_coins_several_times.effect_requirement;

                    var by_coins_appear_config = function_item_config.after_upgrade_use_coins_several_times.appear_config;

                    int cur_day_play_times = Singleton<CNBDataMananger>.Instance.CurDayPlayGames;
                    UnityEngine.Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes cur_day_play_times " + cur_day_play_times);
                    // Same gate as the nature trigger. A null requirement passes, otherwise both
                    // the game level and today's plays must reach their thresholds.
                    if ((by_coins_effect_requirement != null && MonoSingleton<CNBGameData>.Instance.GameLevel >= by_coins_effect_requirement.level && cur_day_play_times >= by_coins_effect_requirement.cur_day_play_games) || (by_coins_effect_requirement == null)) {
              
                        long by_coins_lastTimestamp = Singleton<CNBDataMananger>.Instance.GetFreeUpgradeAppearLastTime (UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString ());
              
              
                        float by_coins_minutes = (TimeUtils.GetCurrentUTSeconds () - by_coins_lastTimestamp)/60.0f;
                        UnityEngine.Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes Last show free upgrade has gun --> " + by_coins_minutes + " minutes");
              
                        int by_coins_curDayFreeUpgradeTimes = Singleton<CNBDataMananger>.Instance.GetCurDayFreeUpgradeTimes (UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString());
                        UnityEngine.Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes curDayFreeUpgradeTimes " + by_coins_curDayFreeUpgradeTimes);

                        // Example: with intervalMinutes 30, only 20 minutes since the last
                        // coin-trigger offer gives none.
                        if(by_coins_curDayFreeUpgradeTimes < by_coins_appear_config.max_times && by_coins_minutes >= by_coins_appear_config.intervalMinutes){
                            resultType = curUpgradeType;
                            // Saving the type makes later calls return it through the early exit.
                            // It also makes GetVideoGameUpgradeType exclude it.
                            Singleton<CNBDataMananger>.Instance.SetFreeUpgradeAppearLastType (UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString (), resultType.ToString ());
  
                        }

                    }
                }

            }
            UnityEngine.Debug.Log("[CNBUpgradeManager] : CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes ：upgrade type -> " + resultType);
            return resultType;

        }

        /// <summary>
        /// The nature and after_upgrade_use_coins_several_times names, via ToString, key the
        /// per-trigger times, types and daily counts in CNBDataMananger.
        /// </summary>
        public enum UpgradeConsumeType{
            Coin,
            nature,
            after_upgrade_use_coins_several_times
        }

        /// <summary>
        /// Uses the current cannon skin's prefs-based levels and checks speed, power and coin costs
        /// in that order; offline cost is not checked. Equal cost counts as affordable. Example:
        /// 500 coins with speed cost 600 and power cost 450 returns true at the power check.
        /// </summary>
        public bool CanUpgrade()
        {

            int curId = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
            int currentCoin = Singleton<CNBDataMananger>.Instance.Coin;
                if (GetSpeedCost(curId) <= currentCoin)
                    return true;
                if (GetPowerCost(curId) <= currentCoin)
                    return true;
                if (GetCoinCost(curId) <= currentCoin)
                    return true;
   
            return false;
        }
    }
}
