/*
 * Tracks which background, cannon and bullet skins the player owns, loads their unlock rules from
 * three config tables, and queues or grants skins as play statistics grow. Init must run first: it
 * builds the condition dictionaries from config, restores the owned-ID list from the JSON string
 * held by CNBDataMananger, and derives a lock list for each kind. It then sorts locked backgrounds
 * into one dictionary per unlock type, subscribes to statistic-change events and runs each check
 * once. The statistic handlers only move qualifying backgrounds into ReadyUnlockSkinDic.
 * AddUnlockedSkinId records ownership, persists the list and shrinks the lock and achievement
 * collections, and the remaining methods answer queries about counts, requirements, bonuses and
 * sprites from that shared state.
 */
namespace FennoTro {
    using CNBData;
    using CNBGame;
    using CNBUtil;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    //--------------------------------------------------
    // 类名：CNBSkinManager
    // 功能：皮肤管理类
    //---------------------------------------------------
    public class CNBSkinManager : Singleton<CNBSkinManager> {
        /// <summary>
        /// Selects which lock list RandomUnlockSkin draws from.
        /// </summary>
        public enum SkinType {
            bg,
            cannon,
            bullet
        }

        /// <summary>
        /// Multiplier that turns a plane's BasicPower into the percentage shown by
        /// GetPlaneAdditionDescription, e.g. BasicPower 2 is shown as 200%.
        /// </summary>
        private const int BasicPowerPercentScale = 100;

        //解锁的皮肤ID 
        private List<int> _unlockedSkinIdList;

        //当前炮台ID
        private int _currentCannonSkinID;

        //当前背景的ID
        private int _currentMapSkinID;

        //炮的条件字典
        private Dictionary<int, CNBCannonConditionModel> _cannonConditionDic = new Dictionary<int, CNBCannonConditionModel>();

        /// <summary>
        /// Cannon IDs in the order the config rows were read, not re-sorted by Order like
        /// _cannonConditionDic.
        /// </summary>
        public List<int> CannonAllIdList = new List<int>();
        //所有背景的解锁条件
        private Dictionary<int, CNBBackgroundConditionModel> _mapConditionDic = new Dictionary<int, CNBBackgroundConditionModel>();


        //子弹的条件字典 
        private Dictionary<int, CNBBulletConditionModel> _bulletConditionDic = new Dictionary<int, CNBBulletConditionModel>();

        /// <summary>
        /// Filled by InitSkinColor; it stays null until Init has run, so BGIsBlack must not be
        /// called before then.
        /// </summary>
        private List<int> _blackSkinIDList; //黑色背景的ID列表
        private List<int> _whiteSkinIDList; //白色背景的ID列表

        //准备解锁的皮肤
        private Dictionary<int, CNBBackgroundConditionModel> _readyUnlockSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();

        //各成就skin的Dic
        private Dictionary<int, CNBBackgroundConditionModel> _playTimesSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        /// <summary>
        /// Each achievement dictionary holds only backgrounds that were still locked when
        /// InitAchievementSkin ran, keyed by skin ID and rebuilt in ascending UnlockNumber order.
        /// </summary>
        private Dictionary<int, CNBBackgroundConditionModel> _bestScoreSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _fireSpeedSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _blastBallSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _gameDaySkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _gameLevelSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _cannonNumSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();
        private Dictionary<int, CNBBackgroundConditionModel> _festivalSkinDic = new Dictionary<int, CNBBackgroundConditionModel>();

        #region 新统计

        //未解锁的皮肤ID
        private List<int> _bulletLockID = new List<int>();
        /// <summary>
        /// Each lock list holds the config IDs of one kind that are missing from
        /// _unlockedSkinIdList; InitUnlockSkinID fills them once and AddUnlockedSkinId removes
        /// entries as skins are granted.
        /// </summary>
        private List<int> _mapLockID = new List<int>();
        private List<int> _cannonLockID = new List<int>();
        #endregion


        #region 公共成员

        public Dictionary<int, CNBBackgroundConditionModel> MapConditionDic {
            get { return _mapConditionDic; }
        }

        public Dictionary<int, CNBCannonConditionModel> CannonConditionDic {
            get { return _cannonConditionDic; }
        }

        public Dictionary<int, CNBBulletConditionModel> BulletConditionDic {
            get { return _bulletConditionDic; }
        }

        /// <summary>
        /// Backgrounds whose achievement threshold has been reached but that have not been granted
        /// yet; the handlers add to it and RandomUnlockSkin removes the ID it grants.
        /// </summary>
        public Dictionary<int, CNBBackgroundConditionModel> ReadyUnlockSkinDic {
            get { return _readyUnlockSkinDic; }
        }

        /// <summary>
        /// Holds owned IDs of all three kinds in one list, the same list that is serialized to
        /// CNBDataMananger.UnlockedSkin.
        /// </summary>
        public List<int> UnlockedSkinIdList {
            get { return _unlockedSkinIdList; }
        }

        public int CannonUnlockCount {
            get {
                // Owned cannons, counted as configured cannons minus locked ones, e.g. 10
                // configured and 7 locked gives 3.
                return _cannonConditionDic.Count - _cannonLockID.Count;
            }
        }
        #endregion

        #region 公共函数

        /// <summary>
        /// Any background whose Color is not 2 is in the black list, so this returns false only for
        /// white backgrounds and for IDs absent from the config.
        /// </summary>
        public bool BGIsBlack(int id) {
            if (_blackSkinIDList.Contains(id)) {
                return true;
            }
            return false;
        }

        public bool isUnlockAllMap {
            get {
                // Reports true when no background is locked, which includes a config with no
                // backgrounds at all.
                if (_mapLockID.Count > 0) {
                    return false;
                }
                return true;
            }
        }

        public bool isUnlockAllBullet {
            get {
                if (_bulletLockID.Count > 0) {
                    return false;
                }
                return true;
            }
        }

        //初始化
        public void Init() {
            // Order matters: conditions must exist before lock lists are derived from them, and
            // the current map ID must be read before InitUnlockSkinID can use it as a default
            // owned skin.
            InitLockSkinCondition();
            InitCurrentSkinID();
            InitUnlockSkinID();
            InitSkinColor();
            // Needs _unlockedSkinIdList, so it must follow InitUnlockSkinID.
            InitAchievementSkin();
            //subscribe 相应值改变
            Singleton<CNBDataMananger>.Instance.OnPlayGamesChange += OnPlayGameChange;
            Singleton<CNBDataMananger>.Instance.OnBlastBallsChange += OnBlastBallChange;
            Singleton<CNBDataMananger>.Instance.OnGameDayChange += OnGameDayChange;
            MonoSingleton<CNBGameData>.Instance.OnHighScoreChange += OnScoreChange;
            MonoSingleton<CNBGameData>.Instance.OnFireSpeedChange += OnFireSpeedChange;
            MonoSingleton<CNBGameData>.Instance.OnGameLevelChange += OnGameLevelChange;
            //初始化时检测一次成就皮肤条件
            OnPlayGameChange();
            OnBlastBallChange();
            OnGameDayChange();
            OnScoreChange();
            OnFireSpeedChange();
            OnGameLevelChange();
            // No event drives the cannon-count check; it is rerun from AddUnlockedSkinId and
            // RemoveUnlockedVipSkin instead.
            OnCannonNumChange();
        }

        //初始化当前皮肤的ID
        private void InitCurrentSkinID() {
            _currentMapSkinID = Singleton<CNBDataMananger>.Instance.CurrentMapSkinID;
            _currentCannonSkinID = Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID;
        }

        //初始化解锁的皮肤名
        private void InitUnlockSkinID() {
            // An empty saved string skips parsing and leaves the list null, which then selects the
            // first-login default set below.
            if (Singleton<CNBDataMananger>.Instance.UnlockedSkin != string.Empty) {
                _unlockedSkinIdList = JsonMapper.ToObject<List<int>>(Singleton<CNBDataMananger>.Instance.UnlockedSkin);
            }
            if (_unlockedSkinIdList == null) {
                //第一次登陆游戏,初始化当前解锁的皮肤ID
                _unlockedSkinIdList = new List<int> {
                        _currentMapSkinID,
                        301,
                        302,
                        230,
                    };
            }
            // Every configured ID not in the owned list becomes locked, e.g. bullet IDs 11, 12, 13
            // with 11 and 12 owned gives a bullet lock list of just 13.
            foreach (var item in _bulletConditionDic.Keys) {
                if (!_unlockedSkinIdList.Contains(item)) {
                    _bulletLockID.Add(item);
                }
            }
            foreach (var item in _mapConditionDic.Keys) {
                if (!_unlockedSkinIdList.Contains(item)) {
                    _mapLockID.Add(item);
                }
            }
            // These loops walk the dictionaries after their Order sort, so each lock list comes
            // out in Order sequence.
            foreach (var item in _cannonConditionDic.Keys) {
                if (!_unlockedSkinIdList.Contains(item)) {
                    _cannonLockID.Add(item);
                }
            }
        }

        //根据配置表初始化解锁皮肤的条件
        private void InitLockSkinCondition() {
            // Each table path is passed through CNBDivideGroupManager.AdjustResourcePath before
            // loading, so the file read depends on that manager's result.
            var bgConditionList = CNBCSVModelManager.GetUnlockBackGroundConditionModels(
                Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBStoreBackgroundItemConfigPlaneMode"));
            var cannonConditionList = CNBCSVModelManager.GetUnlockCannonConditionModels(
                Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBStoreCannonItemConfigPlaneMode"));
            var bulletConditionList = CNBCSVModelManager.GetUnlockBulletConditionModels(
                Singleton<CNBDivideGroupManager>.Instance.AdjustResourcePath("CNBStoreBulletItemConfigPlaneMode"));
            foreach (var item in bgConditionList) {
                // Dictionary.Add throws on a repeated ID, so each config table must list every ID
                // once.
                _mapConditionDic.Add(item.ID, item);
            }

            foreach (var item in cannonConditionList) {
                _cannonConditionDic.Add(item.ID, item);
                CannonAllIdList.Add(item.ID);
            }

            foreach (var item in bulletConditionList) {
                _bulletConditionDic.Add(item.ID, item);
            }


            if (_mapConditionDic.Count > 0) {
                // Rebuilds the dictionary from entries sorted by Order, so entries are inserted in
                // ascending Order; the lock lists and GetCheapestPlaneDiamondPrice rely on that
                // sequence.
                _mapConditionDic = _mapConditionDic.OrderBy(pair => pair.Value.Order)
                                                  .ToDictionary(o => o.Key, p => p.Value);
            }

            if (_bulletConditionDic.Count > 0) {
                _bulletConditionDic = _bulletConditionDic.OrderBy(pair => pair.Value.Order)
                                                  .ToDictionary(o => o.Key, p => p.Value);
            }
            if (_cannonConditionDic.Count > 0) {
                _cannonConditionDic = _cannonConditionDic.OrderBy(pair => pair.Value.Order)
                                                  .ToDictionary(o => o.Key, p => p.Value);
            }
        }

        //初始化皮肤颜色
        private void InitSkinColor() {
            _blackSkinIDList = new List<int>();
            _whiteSkinIDList = new List<int>();
            foreach (var tempMapModel in _mapConditionDic) {
                // A Color of 2 marks a white background; every other value, including unset, lands
                // in the black list.
                if (tempMapModel.Value.Color == 2) {
                    _whiteSkinIDList.Add(tempMapModel.Value.ID);
                } else {
                    _blackSkinIDList.Add(tempMapModel.Value.ID);
                }
            }
        }

        //初始化各成就皮肤的Dic
        private void InitAchievementSkin() {
            // Cleared first so a repeated call starts from empty dictionaries and does not throw
            // on duplicate keys.
            _playTimesSkinDic.Clear();
            _bestScoreSkinDic.Clear();
            _fireSpeedSkinDic.Clear();
            _blastBallSkinDic.Clear();
            _gameDaySkinDic.Clear();
            _gameLevelSkinDic.Clear();
            _cannonNumSkinDic.Clear();
            _festivalSkinDic.Clear();

            foreach (var item in _mapConditionDic) {
                // Type picks which statistic unlocks a background; types outside 3 to 10 join no
                // achievement dictionary, and already owned IDs are skipped in every case.
                switch (item.Value.Type) {
                    case 3:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _playTimesSkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 4:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _bestScoreSkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 5:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _fireSpeedSkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 6:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _blastBallSkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 7:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _gameDaySkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 8:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _gameLevelSkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 9:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _cannonNumSkinDic.Add(item.Value.ID, item.Value);
                    break;
                    case 10:
                    if (_unlockedSkinIdList.Contains(item.Value.ID)) {
                        break;
                    }
                    _festivalSkinDic.Add(item.Value.ID, item.Value);
                    break;
                }
            }

            // Sorted ascending by threshold so each handler's quick check against the first entry
            // compares with the lowest remaining UnlockNumber.
            _playTimesSkinDic = _playTimesSkinDic
               .OrderBy(x => x.Value.UnlockNumber)
               .ToDictionary(o => o.Key, p => p.Value);
            _bestScoreSkinDic = _bestScoreSkinDic
                .OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _fireSpeedSkinDic = _fireSpeedSkinDic
                .OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _blastBallSkinDic = _blastBallSkinDic
               .OrderBy(x => x.Value.UnlockNumber)
               .ToDictionary(o => o.Key, p => p.Value);
            _gameDaySkinDic = _gameDaySkinDic
                .OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _gameLevelSkinDic = _gameLevelSkinDic
                .OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
            _cannonNumSkinDic = _cannonNumSkinDic
                .OrderBy(x => x.Value.UnlockNumber)
                .ToDictionary(o => o.Key, p => p.Value);
        }

        //玩的场次更新
        public void OnPlayGameChange() {
            // Leaves early when no skin is waiting or the stat is below the lowest threshold;
            // otherwise every background whose threshold is met and that is not already queued
            // goes into _readyUnlockSkinDic, e.g. 50 games with thresholds 20, 50 and 100 queues
            // the first two.
            if (_playTimesSkinDic.Count < 1 || Singleton<CNBDataMananger>.Instance.PlayGames < _playTimesSkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _playTimesSkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                // The ContainsKey guard stops Add from throwing when a handler fires again with
                // the same skin already queued.
                if (Singleton<CNBDataMananger>.Instance.PlayGames >= item.Value.UnlockNumber &&
                    !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //最高分更新
        public void OnScoreChange() {
            // Same pattern as OnPlayGameChange, measured against the best score in CNBGameData.
            if (_bestScoreSkinDic.Count < 1 || MonoSingleton<CNBGameData>.Instance.BestScore < _bestScoreSkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _bestScoreSkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                if (MonoSingleton<CNBGameData>.Instance.BestScore >= item.Value.UnlockNumber &&
                    !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //射速更新
        public void OnFireSpeedChange() {
            // Fires on a CNBGameData event but reads the speed value from
            // CNBUpgradeManager.CurSpeedProperty, called once for the quick check and again for
            // each entry.
            if (_fireSpeedSkinDic.Count < 1 || Singleton<CNBUpgradeManager>.Instance.CurSpeedProperty() < _fireSpeedSkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _fireSpeedSkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                if (Singleton<CNBUpgradeManager>.Instance.CurSpeedProperty() >= item.Value.UnlockNumber &&
                    !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //爆炸球更新
        public void OnBlastBallChange() {
            // Same pattern, measured against the blast ball total in CNBDataMananger.
            if (_blastBallSkinDic.Count < 1 || Singleton<CNBDataMananger>.Instance.BlastBalls < _blastBallSkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _blastBallSkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                if (Singleton<CNBDataMananger>.Instance.BlastBalls >= item.Value.UnlockNumber &&
                    !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //登陆天数更新
        public void OnGameDayChange() {
            // Same pattern, measured against the login day count in CNBDataMananger.
            if (_gameDaySkinDic.Count < 1 || Singleton<CNBDataMananger>.Instance.GameDay < _gameDaySkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _gameDaySkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                if (Singleton<CNBDataMananger>.Instance.GameDay >= item.Value.UnlockNumber &&
                    !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //关卡数更新
        public void OnGameLevelChange() {
            // Same pattern, measured against the level reached in CNBGameData.
            if (_gameLevelSkinDic.Count < 1 || MonoSingleton<CNBGameData>.Instance.GameLevel < _gameLevelSkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _gameLevelSkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                if (MonoSingleton<CNBGameData>.Instance.GameLevel >= item.Value.UnlockNumber &&
                    !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //解锁炮台数量更新
        public void OnCannonNumChange() {
            // Measures owned cannons as configured minus locked, the same figure CannonUnlockCount
            // returns, so it changes only when AddUnlockedSkinId shrinks the cannon lock list.
            if (_cannonNumSkinDic.Count < 1 || _cannonConditionDic.Count - _cannonLockID.Count < _cannonNumSkinDic.Values.First().UnlockNumber) {
                return;
            }
            foreach (var item in _cannonNumSkinDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    return;
                }
                if (_cannonConditionDic.Count - _cannonLockID.Count >= item.Value.UnlockNumber && !_readyUnlockSkinDic.ContainsKey(item.Key)) {
                    _readyUnlockSkinDic.Add(item.Key, item.Value);
                }
            }
        }

        //添加成就解锁的皮肤Id
        public void AddUnlockedSkinId(int id) {
            // Saves only when the ID is new, so repeated grants cause no extra writes.
            if (!_unlockedSkinIdList.Contains(id)) {
                _unlockedSkinIdList.Add(id);
                Singleton<CNBDataMananger>.Instance.UnlockedSkin = JsonMapper.ToJson(_unlockedSkinIdList);
            }

            // Removes the ID from the lock list of its kind; a cannon grant also reruns the
            // cannon-count check because the owned count has just grown. List.Remove returns false
            // rather than throwing when the bullet ID is already gone.
            if (_cannonLockID.Contains(id)) {
                _cannonLockID.Remove(id);
                OnCannonNumChange();
            } else if (_mapLockID.Contains(id)) {
                _mapLockID.Remove(id);
            } else if (_bulletConditionDic.ContainsKey(id)) {
                _bulletLockID.Remove(id);
            }
            // Takes the skin out of its achievement dictionary so later handler runs no longer
            // queue it; _readyUnlockSkinDic is left alone here, and RandomUnlockSkin removes its
            // own entry afterwards.
            RemoveAchievementSkin(id);
        }

        //移除对应成就skin的dic
        private void RemoveAchievementSkin(int id) {
            // InitAchievementSkin puts each background ID into at most one dictionary, chosen by
            // its Type, so the chain stops at the first match.
            if (_playTimesSkinDic.ContainsKey(id)) {
                _playTimesSkinDic.Remove(id);
            } else if (_bestScoreSkinDic.ContainsKey(id)) {
                _bestScoreSkinDic.Remove(id);
            } else if (_fireSpeedSkinDic.ContainsKey(id)) {
                _fireSpeedSkinDic.Remove(id);
            } else if (_blastBallSkinDic.ContainsKey(id)) {
                _blastBallSkinDic.Remove(id);
            } else if (_gameDaySkinDic.ContainsKey(id)) {
                _gameDaySkinDic.Remove(id);
            } else if (_gameLevelSkinDic.ContainsKey(id)) {
                _gameLevelSkinDic.Remove(id);
            } else if (_cannonNumSkinDic.ContainsKey(id)) {
                _cannonNumSkinDic.Remove(id);
            }
        }

        public void RemoveUnlockedVipSkin(int id) {
            // Drops the ID from the owned list and saves the list, but leaves the lock lists and
            // achievement dictionaries as they are.
            if (_unlockedSkinIdList.Contains(id)) {
                _unlockedSkinIdList.Remove(id);
                Singleton<CNBDataMananger>.Instance.UnlockedSkin = JsonMapper.ToJson(_unlockedSkinIdList);

            }
            OnCannonNumChange();
        }

        /// <summary>
        /// 获取当前背景的砖块粒子特效
        /// </summary>
        /// <returns>当前背景的砖块粒子特效名称</returns>
        public string GetCurMapBrickParticle() {
            // Reads the current map ID from CNBDataMananger rather than the value cached at Init;
            // the indexer throws KeyNotFoundException if that ID is not in the background config.
            return _mapConditionDic[Singleton<CNBDataMananger>.Instance.CurrentMapSkinID].BrickParticle;
        }

        public int GetMapCount() {
            return _mapConditionDic.Count;
        }

        public int GetUnlockMapCount() {
            int unlockMapCount = 0;
            // Counts by checking the owned list directly instead of using the lock list.
            foreach (var item in _mapConditionDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    unlockMapCount++;
                }
            }

            return unlockMapCount;
        }

        public int GetCannonCount() {
            return _cannonConditionDic.Count;
        }
        public int GetUnlockCannonCount() {
            int unlockCannonCount = 0;
            foreach (var item in _cannonConditionDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    unlockCannonCount++;
                }
            }
            return unlockCannonCount;
        }    
        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes this manager's
        /// lock state.
        /// </summary>
        public List<int> GetCannonLockID() {
            return _cannonLockID;
        }

        public List<int> GetCannonUnlockId() {
            List<int> unlockIdList = new List<int>();
            foreach (var item in _cannonConditionDic) {
                if (_unlockedSkinIdList.Contains(item.Key)) {
                    unlockIdList.Add(item.Key);
                }
            }
            return unlockIdList;
        }
        public List<int> GetMapLockID() {
            return _mapLockID;
        }
        public List<int> GetBulletLockID() {
            return _bulletLockID;
        }

        public int RandomUnlockSkin(SkinType type) {
            // -1 is returned when nothing is picked: an empty lock list, or the cannon type, whose
            // case selects no ID.
            int randomId = -1;
            switch (type) {
                case SkinType.bg:
                List<int> bgList = GetMapLockID();
                // Random.Range with int bounds excludes the upper bound, so with 3 locked
                // backgrounds the index is 0, 1 or 2.
                if (bgList.Count > 0) { randomId = bgList[UnityEngine.Random.Range(0, bgList.Count)]; }
                break;
                case SkinType.cannon:
                break;
                case SkinType.bullet:
                List<int> bulletList = GetBulletLockID();
                if (bulletList.Count > 0) { randomId = bulletList[UnityEngine.Random.Range(0, bulletList.Count)]; }
                break;
            }
            if (randomId >= 0) {
                // Grants through AddUnlockedSkinId so the save and lock bookkeeping happen, then
                // clears the ID from the queue since it is now owned.
                AddUnlockedSkinId(randomId);
                if (_readyUnlockSkinDic.ContainsKey(randomId)) {
                    _readyUnlockSkinDic.Remove(randomId);
                }
            }
            return randomId;
        }

        public Sprite GetBulletSprite(int id) {
            // The sprite name joins the bullet's config Name, "_white" and the ID, e.g. Name
            // "Laser" with ID 12 loads "Laser_white12" from the Bullet group; an unknown ID throws
            // in the indexer.
            return CNBSpriteLoadHelper.LoadSprite("Bullet", _bulletConditionDic[id].Name + "_white" + id);
        }

        //检查解锁的条件是否满足
        public bool CanGetPlaneWithCoin(int id) {
            // Throws KeyNotFoundException for an ID that is not a configured cannon.
            CNBCannonConditionModel tempModel = _cannonConditionDic[id];
            // NeedUnlockLast of 1 requires cannon ID id - 1 to exist in config and be owned, e.g.
            // cannon 5 needs cannon 4.
            if (tempModel.NeedUnlockLast == 1) {
                if (!_cannonConditionDic.ContainsKey(id - 1) || !_unlockedSkinIdList.Contains(id - 1)) {
                    return false;
                }
            }

            // Each requirement fails only when it exceeds the player's value, so meeting a
            // threshold exactly passes; the checks run in order and stop at the first unmet one.
            if (tempModel.GameDay > Singleton<CNBDataMananger>.Instance.GameDay) {
                return false;
            }

            if (tempModel.ReachPoints > MonoSingleton<CNBGameData>.Instance.BestScore) {
                return false;
            }

            if (tempModel.CompleteLevel > MonoSingleton<CNBGameData>.Instance.GameLevel) {
                return false;
            }

            if (tempModel.TypeCoinsNum > Singleton<CNBDataMananger>.Instance.Coin) {
                return false;
            }
            return true;
        }

        //获取钻石飞机满足解锁条件得string数组
        public List<List<string>> GetPlaneUnlockCondition(int id) {
            // Returns two parallel lists: requirement texts and, at the same index, "#fed235" when
            // met or "#ffffff" when not. Requirements set to 0 are left out and the coin cost is
            // not listed, e.g. GameDay 3 at login day 2 yields "Login for 3 days" with "#ffffff".
            List<string> conditionList = new List<string>();
            List<string> colorList = new List<string>();
            CNBCannonConditionModel tempModel = _cannonConditionDic[id];
            if (tempModel.NeedUnlockLast == 1) {
                conditionList.Add("Unlock last fighter");
                string color = "#fed235";
                if (!_cannonConditionDic.ContainsKey(id - 1) || !_unlockedSkinIdList.Contains(id - 1)) {
                    color = "#ffffff";
                }
                colorList.Add(color);
            }

            if (tempModel.GameDay > 0) {
                conditionList.Add(string.Format("Login for {0} days", tempModel.GameDay));
                string color = "#fed235";
                if (tempModel.GameDay > Singleton<CNBDataMananger>.Instance.GameDay) {
                    color = "#ffffff";
                }
                colorList.Add(color);
            }

            if (tempModel.ReachPoints > 0) {
                conditionList.Add(string.Format("Reach {0} Pts", tempModel.ReachPoints));
                string color = "#fed235";
                if (tempModel.ReachPoints > MonoSingleton<CNBGameData>.Instance.BestScore) {
                    color = "#ffffff";
                }
                colorList.Add(color);
            }

            if (tempModel.CompleteLevel > 0) {
                conditionList.Add(string.Format("Complete level {0}", tempModel.CompleteLevel));
                string color = "#fed235";
                if (tempModel.CompleteLevel > MonoSingleton<CNBGameData>.Instance.GameLevel) {
                    color = "#ffffff";
                }
                colorList.Add(color);
            }

            return new List<List<string>> {
                conditionList,
                colorList,
            };
        }

        public List<string> GetPlaneAdditionDescription(int id) {
            List<string> description = new List<string>();
            CNBCannonConditionModel planeModel = _cannonConditionDic[id];

            // Each bonus appears only when positive and is printed as a percentage without
            // scaling, e.g. FireSpeed 15 gives "Fire Speed + 15%".
            if (planeModel.FireSpeed > 0) {
                description.Add(string.Format("Fire Speed + {0}%", planeModel.FireSpeed));
            }

            if (planeModel.FirePower > 0) {
                description.Add(string.Format("Fire Power + {0}%", planeModel.FirePower));
            }

            if (planeModel.Coins > 0) {
                description.Add(string.Format("Coins + {0}%", planeModel.Coins));
            }

            // BasicPower 1 adds no line; larger values are shown scaled by BasicPowerPercentScale.
            if (planeModel.BasicPower > 1) {
                description.Add(string.Format("Basic Power + {0}%", planeModel.BasicPower * BasicPowerPercentScale));
            }
            return description;
        }

        public int GetCurrentPlaneBasicPower() {
            return 1;
        }

        public int GetCheapestPlaneDiamondPrice() {
            // Both branches return the diamond price of the first locked cannon, which
            // InitUnlockSkinID placed in Order sequence; with no cannon locked the result is
            // int.MaxValue, larger than any real price.
            if (_cannonLockID.Count > 1 && _cannonConditionDic.Count > 0) {
                return _cannonConditionDic[_cannonLockID[0]].TypeDiamondsNum;
            } else if (_cannonConditionDic.Count > 0 && _cannonLockID.Count > 0) {
                return _cannonConditionDic[_cannonLockID[0]].TypeDiamondsNum;
            }
            return int.MaxValue;
        }

        #endregion

    }
}
