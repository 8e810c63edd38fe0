/*
 * Holds the wing-plane state: per-plane upgrade tables, player-level unlock gates, the plane id on
 * each side, and each plane's power and special-property levels. InitData loads the two upgrade
 * tables for ids 1 to 7 into a dictionary that the property, cost and data lookups index by id, so
 * it must run before them. Side ids and levels are stored through CNBPrefsHelper and read back
 * with defaults of 0 for a side and 1 for a level. IsDisplayLeftPlaneUi chooses which side
 * GetCurUpgradeWingPlaneId reports, and the two events let views react to side switches and id
 * changes.
 */
using CNBGame;
using CNBGameModel;
using System.Collections.Generic;
using CNBData;
using UnityEngine;
using System;
using CNBUtil;

namespace FennoTro
{
    public class PNBWingPlaneManager : Singleton<PNBWingPlaneManager>
    {
        /// <summary>
        /// Level keys have the plane id appended; for example, plane 3's power level is stored
        /// under UNITY_CNB_WING_PLANE_POWER_LEVEL3.
        /// </summary>
        private const string UNITY_CNB_WING_PLANE_POWER_LEVEL = "UNITY_CNB_WING_PLANE_POWER_LEVEL";
        private const string UNITY_CNB_WING_PLANE_SPECIAL_PROPERTY_LEVEL = "UNITY_CNB_WING_PLANE_SPECIAL_PROPERTY_LEVEL";
        private const string UNITY_CNB_WING_PLANE_LEFT_ID = "UNITY_CNB_WING_PLANE_LEFT_ID";
        private const string UNITY_CNB_WING_PLANE_RIGHT_ID = "UNITY_CNB_WING_PLANE_RIGHT_ID";

        private const int UNITY_CNB_WING_PLANE_POWER_DEFAULT_LEVEL = 1;
        private const int UNITY_CNB_WING_PLANE_SPECIAL_PROPERTY_DEFAULT_LEVEL = 1;

        /// <summary>
        /// Matches ids 1 to 7 in UnlockWingPlaneLimitDic; InitData loads configs for exactly these
        /// ids.
        /// </summary>
        public const int AllWingPlaneCount = 7;

        //允许解锁的玩家等级
        private Dictionary<int, int> UnlockWingPlaneLimitDic = new Dictionary<int, int>()
        {
            {1,6 },{2,21 },{3,41 },{4,61 },{5,81 },{6,101 },{7,121 }
        };

        private bool _isDisplayLeftPlaneUi;

        /// <summary>
        /// PNBWingPlaneItem invokes this after it assigns a plane; the id setters never invoke it.
        /// </summary>
        public Action OnChangeWingPlaneId;
        public Action OnChangeDisplayPlaneUi;

        private Dictionary<int, CNBWingPlaneUpgradeDataModel> AllWingPlaneDataDics = new Dictionary<int, CNBWingPlaneUpgradeDataModel>();

        /// <summary>
        /// The setter fires OnChangeDisplayPlaneUi on every assignment, even when the value does
        /// not change.
        /// </summary>
        public bool IsDisplayLeftPlaneUi
        {
            get => _isDisplayLeftPlaneUi;
            set
            {
                _isDisplayLeftPlaneUi = value;
                OnChangeDisplayPlaneUi?.Invoke();
            }
        }

        public int LeftWingPlaneId
        {
            set 
            {
                SaveValue(UNITY_CNB_WING_PLANE_LEFT_ID, value);
                SaveValue(UNITY_CNB_WING_PLANE_RIGHT_ID, value);
            }
            // Reads 0 when nothing has been saved, which CanUpgrade treats as an empty slot.
            get => GetValue(UNITY_CNB_WING_PLANE_LEFT_ID, 0);
        }

        public int RightWingPlaneId
        {
            set
            {
                SaveValue(UNITY_CNB_WING_PLANE_LEFT_ID, value);
                SaveValue(UNITY_CNB_WING_PLANE_RIGHT_ID, value);
            }
            get => GetValue(UNITY_CNB_WING_PLANE_RIGHT_ID, 0);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so a second call fails at id 1. Each id's two
        /// tables come from config paths passed through CNBDivideGroupManager.AdjustResourcePath.
        /// </summary>
        public void InitData()
        {
            for (int i = 1; i <= AllWingPlaneCount; i++)
            {
                var specialProperty = Singleton<CNBWingPlaneUpgradeModelManager>.Instance.GetWingPlaneUpgradeModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath($"WingPlane/PNBWingPlaneUpgradeSpecialConfig{i}"));
                var upgradePowerProperty = Singleton<CNBPropertyModelManager>.Instance.GetUpgradePropertyModels(Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath($"WingPlane/PNBWingPlaneUpgradePowerConfig{i}"));
                AllWingPlaneDataDics.Add(i, new CNBWingPlaneUpgradeDataModel()
                {
                    SpecialProperty = specialProperty,
                    UpgradePowerProperty = upgradePowerProperty,
                });
            }
        }

        public int GetSameWingPlaneId()
        {
            return LeftWingPlaneId;
        }

        /// <summary>
        /// Returns null for ids without loaded data, including 0. InitPower and InitSpecial use the
        /// result without a null check.
        /// </summary>
        public CNBWingPlaneUpgradeDataModel GetWingPlaneData(int id)
        {
            if (AllWingPlaneDataDics.ContainsKey(id))
            {
                return AllWingPlaneDataDics[id];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The plane being upgraded is the one on the side the UI currently shows.
        /// </summary>
        public int GetCurUpgradeWingPlaneId()
        {
            return IsDisplayLeftPlaneUi ? LeftWingPlaneId : RightWingPlaneId;
        }

        #region 特殊属性升级等级
        public int GetSpecialPropertyLevel(int id)
        {
            // A plane with no saved level starts at level 1.
            return GetValue(UNITY_CNB_WING_PLANE_SPECIAL_PROPERTY_LEVEL + id, UNITY_CNB_WING_PLANE_SPECIAL_PROPERTY_DEFAULT_LEVEL);
        }
        public void SetSpecialPropertyLevel(int id,int value)
        {
            SaveValue(UNITY_CNB_WING_PLANE_SPECIAL_PROPERTY_LEVEL + id, value);
        }
        #endregion

        #region 力量升级等级
        public int GetPowerLevel(int id)
        {
            return GetValue(UNITY_CNB_WING_PLANE_POWER_LEVEL + id, UNITY_CNB_WING_PLANE_POWER_DEFAULT_LEVEL);
        }
        public void SetPowerLevel(int id, int value)
        {
            SaveValue(UNITY_CNB_WING_PLANE_POWER_LEVEL + id, value);
        }
        #endregion

        #region 特殊属性 力量属性 获取
        public float GetSpecialProperty(int id)
        {
            if (!AllWingPlaneDataDics.ContainsKey(id))
                return 0;

            // The saved level is used as the index into the plane's special-property table.
            return AllWingPlaneDataDics[id].SpecialProperty[GetSpecialPropertyLevel(id)].PropertyNum;
        }

        public double GetPowerProperty(int id)
        {
            if (!AllWingPlaneDataDics.ContainsKey(id))
                return 0;

            return AllWingPlaneDataDics[id].UpgradePowerProperty[GetPowerLevel(id)].Property;
        }
        #endregion

        /// <summary>
        /// A plane unlocks once the game level reaches its threshold; for example, plane 3 needs
        /// 41, so level 40 is locked and 41 is unlocked. Ids outside 1 to 7 are never unlocked.
        /// </summary>
        public bool IsUnlocked(int id)
        {
            if (UnlockWingPlaneLimitDic.ContainsKey(id))
            {
                return MonoSingleton<CNBGameData>.Instance.GameLevel >= UnlockWingPlaneLimitDic[id];
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns -1 for an id that has no unlock threshold.
        /// </summary>
        public int GetUnlockLevelNum(int id)
        {
            if (UnlockWingPlaneLimitDic.ContainsKey(id))
            {
                return UnlockWingPlaneLimitDic[id];
            }
            else
            {
                return -1;
            }
        }

        public Sprite GetWingPlaneIcon(int id)
        {
            return CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_wing_plane_" + id);
        }

        /// <summary>
        /// Returns true when the coins cover the cost at the current level of either the power or
        /// the special property of the plane on the chosen side. An empty side (id 0) returns false
        /// without touching the tables.
        /// </summary>
        public bool CanUpgrade(bool isLeft)
        {
            int id = isLeft ? LeftWingPlaneId : RightWingPlaneId;
            if (id != 0)
            {
                int coin = Singleton<CNBDataMananger>.Instance.Coin;
                bool specialUpgrade = coin >= AllWingPlaneDataDics[id].SpecialProperty[GetSpecialPropertyLevel(id)].Cost;
                bool powerUpgrade = coin >= AllWingPlaneDataDics[id].UpgradePowerProperty[GetPowerLevel(id)].Cost;
                return powerUpgrade || specialUpgrade;
            }
            else
            {
                return false;
            }
        }

        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBData.CNBPrefsHelper>.Instance.SaveValue<T>(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBData.CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
        }
    }
}
