/*
 * Stores the player's persistent settings, currencies, counters and cosmetic choices through
 * CNBPrefsHelper. Each property pairs a string key with a default that is returned when nothing
 * has been saved. Setters that other code watches save first and then raise an Action or post a
 * notification, so handlers that read the property already see the new value. Init takes diamond
 * costs from the remote config held by GiftConfigCache and syncs CurrentCannonIDIndex with the
 * cannon skin getter. Static helpers shorten scores and amounts into strings with K, M and further
 * suffixes, and NumberStringToDouble parses the dotted suffix form back into a number.
 */
using GiftClient;
using UnityEngine;
using System;
using FennoTro;
using UnityEngine.Purchasing;
using System.Globalization;

namespace CNBData
{
    /// <summary>
    /// Reached through Singleton&lt;CNBDataMananger&gt;.Instance. Apart from the diamond costs and
    /// CurrentCannonIDIndex, nothing is cached here, so every property read goes to CNBPrefsHelper.
    /// </summary>
    public class CNBDataMananger : Singleton<CNBDataMananger>
    {
        /// <summary>
        /// Two raw remote-config strings kept on disk; both read back as empty until they are set.
        /// </summary>
        private const string UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH = "UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH";
        private const string UNITY_CNB_DISK_REMOTE_CONFIG_MISC = "UNITY_CNB_DISK_REMOTE_CONFIG_MISC";

        private const string UNITY_CNB_CURRENT_MAP_SKIN = "UNITY_CNB_CURRENT_MAP_SKIN";
        private const string UNITY_CNB_CURRENT_CANNON_SKIN = "UNITY_CNB_CURRENT_CANNON_SKIN";
        private const string UNITY_CNB_CURRENT_BULLET_SKIN = "UNITY_CNB_CURRENT_BULLET_SKIN";
        private const string UNITY_CNB_CURRENT_WING_PLANE = "UNITY_CNB_CURRENT_WING_PLANE";
        private const string UNITY_CNB_UNLOCK_SKIN = "UNITY_CNB_UNLOCK_SKIN";
        /// <summary>
        /// Skin ids used when no choice is stored. The cannon default is public, and it is also the
        /// value the CurrentCannonSkinID getter returns.
        /// </summary>
        private const int UNITY_CNB_DEFAULT_MAP_SKIN_ID = 101;
        public const int UNITY_CNB_DEFAULT_CANNON_SKIN_ID = 230;
        private const int UNITY_CNB_DEFAULT_BULLET_SKIN_ID = 318;
        private const int UNITY_CNB_DEFAULT_WING_PLANE_ID = 401;

        /// <summary>
        /// Keys for currencies and counters; each value's default is set in its property getter,
        /// not here.
        /// </summary>
        private const string UNITY_CNB_USER_VITALITY = "UNITY_CNB_USER_VITALITY";
        private const string UNITY_CNB_USER_COINS = "UNITY_CNB_USER_COINS";
        private const string UNITY_CNB_USER_DIAMONDS = "UNITY_CNB_USER_DIAMONDS";
        private const string UNITY_CNB_PLAY_GAMES = "UNITY_CNB_PLAY_GAMES";
        private const string UNITY_CNB_GAME_DAY = "UNITY_CNB_GAME_DAY";
        private const string UNITY_CNB_REALLY_INSTALL_DAY = "UNITY_CNB_REALY_INSTALL_DAY";//广告添加真正安装天数
        private const string UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES = "UNITY_CNB_CUR_REALY_DAY_ENTER_GAME_TIMES";//广告添加当天真正进入游戏次数
        private const string UNITY_CNB_ENTER_GAME_TIMES = "UNITY_CNB_ENTER_GAME_TIMES"; //进如游戏次数
        private const string UNITY_CNB_BLAST_BALLS = "UNITY_CNB_BLAST_BALLS";
        private const string UNITY_CNB_IS_NO_ADS = "UNITY_CNB_IS_NO_ADS";
        private const string CNB_ENTER_MAIN_VIEW_TIMES = "CNB_ENTER_MAIN_VIEW_TIMES"; //进入主界面次数
        private const string PNB_HAS_SHOW_UPGRADE_GUIDE = "PNB_HAS_SHOW_UPGRADE_GUIDE"; //是否显示升级引导

        /// <summary>
        /// Raised by the matching setters after the value is saved. Each setter skips the call when
        /// nobody has subscribed.
        /// </summary>
        public Action OnVitalityChange;
        public Action OnCoinChange;
        public Action OnDiamondChange;
        public Action OnPlayGamesChange;
        public Action OnGameDayChange;
        public Action OnBlastBallsChange;
        public Action<bool> OnNoAdStatuChange;
        public Action OnBulletIdChange;

        /// <summary>
        /// Diamond prices with a built-in default of 3; Init replaces each one only with a positive
        /// remote value.
        /// </summary>
        public int offlineDiamondCost = 3;
        public int continueDiamondCost = 3;


        /// <summary>
        /// Starts at 0 until Init or the cannon skin setter assigns it; it is not stored on disk
        /// itself.
        /// </summary>
        public int CurrentCannonIDIndex;
        public const string UNITY_CNB_VIBRATE_STATU = "UNITY_CNB_VIBRATE_STATU";
        public const string UNITY_CNB_SOUND_STATUS = "UNITY_CNB_SOUND_STATUS";
        public const string UNITY_CNB_FIRST_LOGIN = "UNITY_CNB_FIRST_LOGIN";
        public const string UNITY_CNB_HAS_SHOW_GUIDE = "UNITY_CNB_HAS_SHOW_GUIDE";
        public const string UNITY_CNB_HAS_FIRST_ENTER_GAME = "UNITY_CNB_HAS_FIRST_ENTER_GAME";//是否第一次进入游戏
        
        /// <summary>
        /// Base keys for the free-upgrade records. The methods below append an upgrade type string,
        /// so each type gets its own entry, e.g. type "speed" uses
        /// UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMESspeed.
        /// </summary>
        public const string UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES = "UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES";
        public const string UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME = "UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME";
        public const string UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE = "UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE";

        public const string UNITY_CNB_CUR_DAY_PLAY_GAMES = "UNITY_CNB_CUR_DAY_PLAY_GAMES";
        
        /// <summary>
        /// Defaults to 100 when never saved; this setter does no clamping, so any int is stored as
        /// given.
        /// </summary>
        public int Vitality
        {
            get { return GetValue(UNITY_CNB_USER_VITALITY, 100); }
            set
            {
                SaveValue(UNITY_CNB_USER_VITALITY, value);
                if (OnVitalityChange != null)
                {
                    OnVitalityChange();
                }
            }
        }

        public int Coin
        {
            get { return GetValue(UNITY_CNB_USER_COINS, 0); }
            set
            {
                SaveValue(UNITY_CNB_USER_COINS, value);
                if (OnCoinChange != null)
                {
                    OnCoinChange();
                }
            }
        }

        public int Diamond
        {
            get { return GetValue(UNITY_CNB_USER_DIAMONDS, 0); }
            set
            {
                SaveValue(UNITY_CNB_USER_DIAMONDS, value);
                if (OnDiamondChange != null)
                {
                    OnDiamondChange();
                }
            }
        }

        public const string UNITY_CNB_BUTTON_FALSE_COLOR = "#6b6b6bFF";

        public string DiskRemoteConfigSwitch
        {
            get { return GetValue(UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH, string.Empty); }
            set { SaveValue(UNITY_CNB_DISK_REMOTE_CONFIG_SWITCH, value); }
        }

        public string DiskRemoteConfigMisc
        {
            get { return GetValue(UNITY_CNB_DISK_REMOTE_CONFIG_MISC, string.Empty); }
            set { SaveValue(UNITY_CNB_DISK_REMOTE_CONFIG_MISC, value); }
        }

        /// <summary>
        /// Reads the stored map skin and checks it against CNBSkinManager's MapConditionDic. An id
        /// that is not a key there is overwritten on disk with 101, and 101 is returned, so this
        /// getter can write.
        /// </summary>
        public int CurrentMapSkinID
        {
            get
            {
                int currentMapSkinID = GetValue(UNITY_CNB_CURRENT_MAP_SKIN, UNITY_CNB_DEFAULT_MAP_SKIN_ID);
                if (!Singleton<CNBSkinManager>.Instance.MapConditionDic.ContainsKey(currentMapSkinID))
                {
                    SaveValue(UNITY_CNB_CURRENT_MAP_SKIN, UNITY_CNB_DEFAULT_MAP_SKIN_ID);
                    return UNITY_CNB_DEFAULT_MAP_SKIN_ID;
                }
                else
                {
                    return currentMapSkinID;
                }
            }
            set
            {
                SaveValue(UNITY_CNB_CURRENT_MAP_SKIN, value);
                // Posts OnMapSkinChange with a null sender after saving; listeners read the new id
                // through the getter, which validates it again.
                NotificationCenter.DefaultCenter.PostNotification(null, CNBGame.CNBGameNotificationConst.OnMapSkinChange);
            }
        }

        /// <summary>
        /// The getter returns the default 230 and does not read the saved key. The setter still
        /// saves the value, copies it to CurrentCannonIDIndex and derives the bullet skin.
        /// </summary>
        public int CurrentCannonSkinID
        {
            get
            {
                return UNITY_CNB_DEFAULT_CANNON_SKIN_ID;
            }
            set
            {
                CurrentCannonIDIndex = value;
                // The bullet id is 300 plus the last two digits of the cannon id, e.g. 230 gives
                // 330 and 215 gives 315. This call saves it and fires OnBulletIdChange before the
                // cannon id itself is saved.
                CurrentBulletSkinID = value % 100 + 300; 
                SaveValue(UNITY_CNB_CURRENT_CANNON_SKIN, value);
            }
        }

        public int CurrentWingPlaneID
        {
            get { return GetValue(UNITY_CNB_CURRENT_WING_PLANE, UNITY_CNB_DEFAULT_WING_PLANE_ID); }
            set { SaveValue(UNITY_CNB_CURRENT_WING_PLANE, value); }
        }

        public int CurrentBulletSkinID
        {
            get { return GetValue(UNITY_CNB_CURRENT_BULLET_SKIN, UNITY_CNB_DEFAULT_BULLET_SKIN_ID); }
            set
            {
                SaveValue(UNITY_CNB_CURRENT_BULLET_SKIN, value);
                OnBulletIdChange?.Invoke();
            }
        }

        public int GetCurDayFreeUpgradeTimes(string type)
        {
            return GetValue(UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES + type, 0);
        }

        public void SetCurDayFreeUpgradeTimes(string type, int value)
        {
            SaveValue(UNITY_CNB_CUR_DAY_FREE_UPGRADE_TIMES + type, value);
        }

        /// <summary>
        /// Stored as its decimal string, since the value is a long.
        /// </summary>
        public void SetFreeUpgradeAppearLastTime(string type ,long value)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME + type, value.ToString());
        }

        public long GetFreeUpgradeAppearLastTime(string type)
        {
            // Reads PlayerPrefs directly, with "0" as the default when the key is absent;
            // long.Parse throws FormatException if the stored string is not an integer.
            return long.Parse(PlayerPrefs.GetString(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TIME + type, "0"));
        }

        public void SetFreeUpgradeAppearLastType(string type ,string value)
        {
            SaveValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE + type, value);
        }

        public string GetFreeUpgradeAppearLastType(string type)
        {
            return GetValue(UNITY_CNB_FREE_UPGRADE_LAST_APPEAR_TYPE + type, string.Empty);
        }
        
        /// <summary>
        /// Nothing in this class resets this per-day count; whoever writes it decides when it goes
        /// back to zero.
        /// </summary>
        public int CurDayPlayGames
        {
            get { return GetValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, 0); }
            set { SaveValue(UNITY_CNB_CUR_DAY_PLAY_GAMES, value); }
        }
        
        public int PlayGames
        {
            get { return GetValue(UNITY_CNB_PLAY_GAMES, 0); }
            set
            {
                SaveValue(UNITY_CNB_PLAY_GAMES, value);
                if (OnPlayGamesChange != null)
                {
                    OnPlayGamesChange();
                }
            }
        }

        /// <summary>
        /// GameDay, ReallyInstallDay and both enter-game counters default to 1, not 0, so a fresh
        /// install reads as day one with one entry.
        /// </summary>
        public int GameDay
        {
            get { return GetValue(UNITY_CNB_GAME_DAY, 1); }
            set
            {
                SaveValue(UNITY_CNB_GAME_DAY, value);
                if (OnGameDayChange != null)
                {
                    OnGameDayChange();
                }
            }
        }
        
        public  int ReallyInstallDay
        {
            get { return GetValue(UNITY_CNB_REALLY_INSTALL_DAY, 1); }
            set { SaveValue(UNITY_CNB_REALLY_INSTALL_DAY, value); }
        }
        
        public int CurReallyDayEnterGameTimes
        {
            get { return GetValue(UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES, 1); }
            set { SaveValue(UNITY_CNB_CUR_REALLY_DAY_ENTER_GAME_TIMES, value); }
        }
        
        public int EnterGameTimes
        {
            get { return GetValue(UNITY_CNB_ENTER_GAME_TIMES, 1); }
            set { SaveValue(UNITY_CNB_ENTER_GAME_TIMES, value); }
        }

        public int BlastBalls
        {
            get { return GetValue(UNITY_CNB_BLAST_BALLS, 0); }
            set
            {
                SaveValue(UNITY_CNB_BLAST_BALLS, value);
                if (OnBlastBallsChange != null)
                {
                    OnBlastBallsChange();
                }
            }
        }

        /// <summary>
        /// Kept as one raw string whose layout callers decide; empty means nothing has been stored.
        /// </summary>
        public string UnlockedSkin
        {
            get { return GetValue(UNITY_CNB_UNLOCK_SKIN, string.Empty); }
            set { SaveValue(UNITY_CNB_UNLOCK_SKIN, value); }
        }
        
        /// <summary>
        /// Vibration, sound and FirstLogin default to true; the guide flags below default to false.
        /// </summary>
        public bool VibrateStatu
        {
            get
            {
                return GetValue(UNITY_CNB_VIBRATE_STATU, true);
            }
            set { SaveValue(UNITY_CNB_VIBRATE_STATU, value); }
        }

        public bool SoundStatus
        {
            get { return GetValue(UNITY_CNB_SOUND_STATUS, true); }
            set { SaveValue(UNITY_CNB_SOUND_STATUS, value); }
        }

        public bool FirstLogin
        {
            get { return GetValue(UNITY_CNB_FIRST_LOGIN, true); }
            set { SaveValue(UNITY_CNB_FIRST_LOGIN, value); }
        }
        
        public bool HasShowGuide
        {
            get { return GetValue(UNITY_CNB_HAS_SHOW_GUIDE, false); }
            set { SaveValue(UNITY_CNB_HAS_SHOW_GUIDE, value); }
        }

        public bool HasFirstEnterGame
        {
            get { return GetValue(UNITY_CNB_HAS_FIRST_ENTER_GAME, false); }
            set { SaveValue(UNITY_CNB_HAS_FIRST_ENTER_GAME, value); }
        }

        public bool HasShowUpgradeGuide
        {
            get { return GetValue(PNB_HAS_SHOW_UPGRADE_GUIDE, false); }
            set { SaveValue(PNB_HAS_SHOW_UPGRADE_GUIDE, value); }
        }

        /// <summary>
        /// The setter passes the new flag to OnNoAdStatuChange, so listeners need not read it back.
        /// </summary>
        public bool isNoAds
        {
            get { return GetValue(UNITY_CNB_IS_NO_ADS, false); }
            set
            {
                SaveValue(UNITY_CNB_IS_NO_ADS, value);
                OnNoAdStatuChange?.Invoke(value);
            }
        }
        public int EnterMainViewTimes
        {
            get { return GetValue(CNB_ENTER_MAIN_VIEW_TIMES, 0); }
            set { SaveValue(CNB_ENTER_MAIN_VIEW_TIMES, value); }
        }
        
        /// <summary>
        /// Suffix for each power of one thousand: index i stands for 10^(3*(i+1)), so K is 10^3, M
        /// 10^6, B 10^9, T 10^12 and AA 10^15. Minify and NumberStringToDouble both depend on this
        /// order.
        /// </summary>
        static string[] suffixes = {"K", "M", "B", "T",  "AA", "BB","CC","DD", "EE","FF","GG","HH","II","JJ","KK","LL","MM","NN","OO","PP","QQ","RR","SS","TT","UU","VV","WW","XX","YY","ZZ"};

        /// <summary>
        /// Call after GiftConfigCache has its remote config; if it or its misc_config is null the
        /// default costs stay.
        /// </summary>
        public void Init()
        {
            var remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (remoteConfig != null)
            {
                // The null-conditional covers a missing misc_config. A missing diamond_cost_config
                // leaves both defaults in place.
                var diamondCostConfig = remoteConfig.misc_config?.diamond_cost_config;
                if (diamondCostConfig != null)
                {
                    var offlineCost = diamondCostConfig.offline_cost;
                    // A zero or negative remote value is ignored and the current price is kept.
                    if (offlineCost > 0)
                    {
                        offlineDiamondCost = offlineCost;
                    }

                    var continueGameCost = diamondCostConfig.continue_game_cost;
                    if (continueGameCost > 0)
                    {
                        continueDiamondCost = continueGameCost;
                    }
                }
            }
            // Syncs the index with the cannon getter, which yields 230.
            CurrentCannonIDIndex = CurrentCannonSkinID;
        }

        /// <summary>
        /// 分数，显示格式1000000显示为1M等
        /// </summary>
        public static string NumberFormat(int num,bool isShowFour=false)
        {
            // With isShowFour, K starts above 999 and M above 999,999, so 12,345 gives 12K.
            // Integer division truncates, so 1,999 gives 1K.
            if(isShowFour)
            {
                if (num> 999999)
                    return String.Format("{0:0,0}", num / 1000000) + 'M';
                if (num> 999)
                    return String.Format("{0:0,0}", num / 1000) + 'K';
                if (num>9)
                    return String.Format("{0:0,0}", num);
                return num.ToString();
            }
            
            // The default mode keeps up to five digits. 12,345 prints with the culture's group
            // separator, 123,456 as 123K and 1,500,000,000 as 1,500M. M is not reached at or below
            // one billion, so 999,999,999 prints as 999,999K.
            if (num> 999999999)
                return String.Format("{0:0,0}", num / 1000000) + 'M';
            if (num> 99999)
                return String.Format("{0:0,0}", num / 1000) + 'K';
            if (num>9)
                return String.Format("{0:0,0}", num);
            // Values 0 to 9 and all negatives fall through to plain ToString.
            return num.ToString();
        }

        /// <summary>
        /// Rounds to three significant digits and then shortens with Minify. With decimalPoint true
        /// up to two decimals are kept; with false the shortened value is rounded up. For example,
        /// 1,234,567 gives 1.23M or 2M.
        /// </summary>
        public static string DoubleNumberFormat(double num,bool decimalPoint=false)
        {
             return Minify(Round(num, 3), decimalPoint);
        }
        
        public static double NumberStringToDouble(string num)
        {
            double d;
            // Reads a form such as "1.5M", where the part after the dot is one digit followed by a
            // suffix.
            var split = num.Split('.');
            if (split.Length > 1)
            {
                // Everything after the first decimal digit is the suffix. For "1.5M" that is "M"
                // at index 1, so power is 2 and the result is 1.5 × 10^6. A suffix that is not in
                // the table, or no suffix at all, leaves power at 0.
                var suffix  = split[1].Substring(1);
                var power   = 0;
                for (var i  = 0; i < suffixes.Length; i++)
                {
                    if (suffixes[i].Equals(suffix))
                    {
                        power = i + 1;
                    }
                }

                // Only the first digit after the dot counts, as tenths.
                var mantissa = Convert.ToInt32(split[0]) + Convert.ToInt32(split[1].Substring(0, 1)) * 0.1;
                d = mantissa * Math.Pow(10, power * 3);
            }
            else
            {
                // Without a dot, the whole string goes to double.Parse under the current culture,
                // so a suffixed value such as "12K" throws FormatException.
                d = double.Parse(num);
            }

            return d; 
        }

        /// <summary>
        /// Searches from the largest power down, so the first match is the biggest thousand-power
        /// not above num; below 1000 no suffix is added. With isScore true the quotient gets up to
        /// two decimals in invariant culture; with false it is rounded up to a whole number.
        /// </summary>
        static string Minify(double num, bool isScore=false) {
            if (isScore)
            {
                for (var i = 100; i > 0; i--) {
                    if (num >= Math.Pow (10, 3 * i)) {
                        return (num / Math.Pow (10, 3 * i)).ToString ("0.##", CultureInfo.InvariantCulture) + suffixes[i - 1];
                    }
                }
                return num.ToString (CultureInfo.InvariantCulture);
            }

            for (var i = 100; i > 0; i--) {
                if (num >= Math.Pow (10, 3 * i)) {
                    return Math.Ceiling(num / Math.Pow (10, 3 * i)).ToString (CultureInfo.InvariantCulture) + suffixes[i - 1];
                }
            }
            return Math.Ceiling(num).ToString (CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// Keeps the given number of significant digits. Scale is the power of ten just above d:
        /// 123,456 gives a scale of 10^6, 0.123456 rounds to 0.123, and the result is 123,000. Zero
        /// and negatives come back unchanged, and Math.Round uses banker's rounding for exact
        /// midpoints.
        /// </summary>
        static double Round(double d, int digits) {
            if(d > 0) {
                var scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
                return scale * Math.Round(d/scale, digits);
            }
            return d;
        }
        
        /// <summary>
        /// Shows hours and minutes only. TimeSpan.Hours drops whole days and seconds are cut off,
        /// so 3,725 gives 01:02 and 90,000 (25 hours) gives 01:00.
        /// </summary>
        public static string TimeFormat(int time)
        {
            var ts=TimeSpan.FromSeconds(time);
            return string.Format("{0:D2}:{1:D2}",ts.Hours,ts.Minutes);
        }
        
        /// <summary>
        /// Uses the same thresholds as NumberFormat's default mode but keeps one decimal place in
        /// the current culture. Values from 10 to 99,999 print as plain integers without group
        /// separators.
        /// </summary>
        public string BrickScoreFormat(int num)
        {
            // Divided as a double so the "0.0" format keeps one decimal, e.g. 123,456 gives
            // "123.5K".
            if (num> 999999999)
                return  String.Format("{0:0.0}", num / 1000000.0) + 'M';
            if (num> 99999)
                return String.Format("{0:0.0}", num / 1000.0) + 'K';
            if (num>9)
                return String.Format("{0:0}", num);
            return num.ToString();
        }

        /// <summary>
        /// Both accessors go through the CNBPrefsHelper singleton, so storage format and type
        /// handling are decided there.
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
