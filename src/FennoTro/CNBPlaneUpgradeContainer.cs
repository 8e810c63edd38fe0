/*
 * Drives the four upgrade rows (fire speed, fire power, coins, offline earnings): it builds one
 * row per type from a prefab, decides per type whether the next upgrade costs coins or is offered
 * free behind a rewarded video, and carries out the upgrade. Row clicks and "UpgradePlaneFunction"
 * notifications both lead to UpgradeFunction. UpgradeFunction either plays a video, spends coins
 * or opens the coin store, and every completed upgrade passes through RealUpgradeItem. Two free
 * offers are tracked apart: one picked by the upgrade manager at Start, and one granted after
 * repeated coin upgrades of the same type. IsFreeUpgrade reads both offers, and each offer is
 * closed once it is used. Rows are redrawn after upgrades and on coin changes.
 */
using CNBData;
using CNBGame;
using EvveRix;
using CNBWindow;
using CNBUtil;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBPlaneUpgradeContainer : MonoBehaviour
	{
        public const string NotificationUpgradeType = "NotificationUpgradeType";
        public const string NotificationUpgradePrice = "NotificationUpgradePrice";

        /// <summary>
        /// Maps each upgrade type to how its next upgrade is paid. Every entry starts at Coin;
        /// Start, CheckIsUseCoinsSeveralTimes and RealUpgradeItem switch an entry to a free consume
        /// type and back. RealUpgradeItem reads this entry to choose which offer's daily count and
        /// time it records.
        /// </summary>
        private Dictionary<CNBUpgradeManager.GameUpgradeType, CNBUpgradeManager.UpgradeConsumeType> _curUpgradeConsumeType = new Dictionary<CNBUpgradeManager.GameUpgradeType, CNBUpgradeManager.UpgradeConsumeType>()
        {
            //key是每种升级类型，value是每种升级类型用的消耗方式
            { CNBUpgradeManager.GameUpgradeType.fire_speed,CNBUpgradeManager.UpgradeConsumeType.Coin},
            { CNBUpgradeManager.GameUpgradeType.fire_power,CNBUpgradeManager.UpgradeConsumeType.Coin },
            { CNBUpgradeManager.GameUpgradeType.coins,CNBUpgradeManager.UpgradeConsumeType.Coin },
            { CNBUpgradeManager.GameUpgradeType.offline_earnings, CNBUpgradeManager.UpgradeConsumeType.Coin }
        };

        /// <summary>
        /// Resource path of the row prefab, loaded in Awake through AssetUtils.GetView.
        /// </summary>
        private const string UpgradeItemPrePath = "HomeView/CNBMainBottomUpgradeItem";

        private Dictionary<string, GameObject> _allObjects;
        private GameObject UpgradeItemPre;
        private Transform itemContent;

        private CNBMainBottomUpgradeItem speedUpgradeItem;
        private CNBMainBottomUpgradeItem powerUpgradeItem;
        private CNBMainBottomUpgradeItem coinsUpgradeItem;
        private CNBMainBottomUpgradeItem offlineUpgradeItem;

        /// <summary>
        /// Passed to ShowVideo as the video placement and to LogVideoStatus, so the ad call and its
        /// logging share one label.
        /// </summary>
        private string _FreeUpgradeVideoShowPlace = "FreeUpgrade";
        //是否有点击免费升级视频按钮
        private bool hasClickVideo = false;

        /// <summary>
        /// Type given a free upgrade by the offer the upgrade manager picks in Start; none when
        /// that offer is closed.
        /// </summary>
        private CNBUpgradeManager.GameUpgradeType _freeUpgradeByTypeNature = CNBUpgradeManager.GameUpgradeType.none;
        /// <summary>
        /// Counts coin upgrades in a row on CurType. UpgradeFunction raises it before each paid
        /// upgrade, the CurType setter clears it when another type is chosen, and a used
        /// after-several-coins offer clears it. The upgrade manager reads it to decide on a free
        /// offer.
        /// </summary>
        private int _continuousUpgradeCurItemByCoinsTimes = 0;
        /// <summary>
        /// Type given a free upgrade after repeated coin upgrades; none when that offer is closed.
        /// </summary>
        private CNBUpgradeManager.GameUpgradeType _freeTypeByUseSeveralCoins = CNBUpgradeManager.GameUpgradeType.none;

        private CNBUpgradeManager.GameUpgradeType _curType;
        /// <summary>
        /// Type of the latest upgrade request. Example: three coin upgrades of fire_speed leave the
        /// run count at 3; a click on fire_power sets it to 0 here, and that paid upgrade then
        /// makes it 1.
        /// </summary>
        private CNBUpgradeManager.GameUpgradeType CurType
        {
            get
            {
                return _curType;
            }
            set
            {
                if (value != _curType)
                {
                    //类型变了，次数置空
                    _continuousUpgradeCurItemByCoinsTimes = 0;
                }
                _curType = value;
            }
        }

        /// <summary>
        /// Awake builds the rows before Start runs, so Start's RefreshAllItemUI finds them. No
        /// offer is open yet, so each row is first created as paid.
        /// </summary>
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            UpgradeItemPre = AssetUtils.GetView(UpgradeItemPrePath);
            // The child named ItemContent must exist under this object, or the dictionary lookup
            // throws.
            itemContent = _allObjects["ItemContent"].transform;

            // Both registrations are undone in OnDestroy. The observer is registered under the
            // name of the UpgradePlaneFunction handler below.
            CNBDataMananger.Instance.OnCoinChange += OnCoinsChange;

            NotificationCenter.DefaultCenter.AddObserver(this, "UpgradePlaneFunction");
            CreatItem();
        }

        /// <summary>
        /// Opens the offers in turn: first the manager's chosen type, then the after-several-coins
        /// type. Each offer opens only when a rewarded video is ready at this moment; otherwise
        /// that type's entry is set to Coin. The video status is logged either way.
        /// </summary>
        void Start()
        {
            //读取当前类型可免费升级类型（广告类型）如果广告无填充，消费类型就消耗金币
            CNBUpgradeManager.GameUpgradeType gameUpgradeType = CNBUpgradeManager.Instance.GetVideoGameUpgradeType();
            if (gameUpgradeType != CNBUpgradeManager.GameUpgradeType.none)
            {
                //能否展示视频广告
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", gameUpgradeType.ToString(), "show");
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
                    _curUpgradeConsumeType[gameUpgradeType] = CNBUpgradeManager.UpgradeConsumeType.nature;
                    _freeUpgradeByTypeNature = gameUpgradeType;
                }
                else
                {
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
                    _curUpgradeConsumeType[gameUpgradeType] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                }
            }
            else
            {
                _curUpgradeConsumeType[gameUpgradeType] = CNBUpgradeManager.UpgradeConsumeType.Coin;
            }

            //当升级次数大于N时，有概率免费（广告类型）如果广告无填充，消费类型就消耗金币
            CNBUpgradeManager.GameUpgradeType gameUpgradeTypeByUseSeveralCoins = CNBUpgradeManager.Instance.CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(_continuousUpgradeCurItemByCoinsTimes, CurType);
            if (gameUpgradeTypeByUseSeveralCoins != CNBUpgradeManager.GameUpgradeType.none)
            {
                //能否展示视频广告
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", gameUpgradeTypeByUseSeveralCoins.ToString(), "show");
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);
                    _curUpgradeConsumeType[gameUpgradeTypeByUseSeveralCoins] = CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times;
                    _freeTypeByUseSeveralCoins = gameUpgradeTypeByUseSeveralCoins;
                }
                else
                {
                    EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
                    _curUpgradeConsumeType[gameUpgradeTypeByUseSeveralCoins] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                }
            }

            // Redraws the rows so an opened offer shows as free.
            RefreshAllItemUI();
        }

        /// <summary>
        /// 初始化升级UI
        /// </summary>
        void CreatItem()
        {
            // Rows are instantiated under ItemContent in this order.
            speedUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
            powerUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
            coinsUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();
            offlineUpgradeItem = Instantiate(UpgradeItemPre, itemContent).GetComponent<CNBMainBottomUpgradeItem>();

            speedUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.fire_speed, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_speed));
            powerUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.fire_power, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_power));
            coinsUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.coins, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.coins));
            offlineUpgradeItem.CreatItem(CNBUpgradeManager.GameUpgradeType.offline_earnings, IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.offline_earnings));
            // All four rows call the same UpgradeFunction, which receives the type and price as
            // arguments, so one handler serves every row.
            speedUpgradeItem.OnClickUpgrade = UpgradeFunction;
            powerUpgradeItem.OnClickUpgrade = UpgradeFunction;
            coinsUpgradeItem.OnClickUpgrade = UpgradeFunction;
            offlineUpgradeItem.OnClickUpgrade = UpgradeFunction;
        }

        /// <summary>
        /// Redraws each row and tells it whether its next upgrade is free. Called after Start,
        /// after each upgrade, on each coin change, and when a delayed offer opens.
        /// </summary>
        public void RefreshAllItemUI()
        {
            //是否免费升级
            speedUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_speed));
            powerUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.fire_power));
            coinsUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.coins));
            offlineUpgradeItem.RefreshItemAllUI(IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType.offline_earnings));
        }

        /// <summary>
        /// Coin balance changes redraw the rows so they reflect the new balance.
        /// </summary>
        void OnCoinsChange()
        {
            RefreshAllItemUI();
        }

        void OnDestroy()
        {
            CNBDataMananger.Instance.OnCoinChange -= OnCoinsChange;
            NotificationCenter.DefaultCenter.RemoveObserver(this, "UpgradePlaneFunction");
        }

        /// <summary>
        /// 检查是看当前升级类型是否免费
        /// </summary>
        void CheckIsUseCoinsSeveralTimes(int curPrice)
        {
            // Runs at the end of each upgrade with the price just used. Only when the remaining
            // coins are below that price does it ask the manager whether the run count earns a
            // free upgrade. Example: price 100 and 60 coins left passes this check.
            if (CNBDataMananger.Instance.Coin < curPrice)
            {
                //免费升级
                CNBUpgradeManager.GameUpgradeType gameType = CNBUpgradeManager.Instance.CanShowFreeUpgradeAfterUpgradeUseCoinsSeveralTimes(_continuousUpgradeCurItemByCoinsTimes, CurType);
                // Only a non-none answer equal to CurType opens an offer, and the video check runs
                // one second later through CNBCoroutineUtil.DelayAction. If no video is ready
                // then, only the failure is logged and the type stays paid.
                if (gameType != CNBUpgradeManager.GameUpgradeType.none && gameType == CurType)
                {
                    //购买回到首页,如果广告需要加载，request响应需要时间相应，延迟触发
                    StartCoroutine(CNBCoroutineUtil.DelayAction(1f, () =>
                    {
                        //能否展示视频广告
                        if (CNBADShowManager.Instance.IsVideoReady())
                        {
                            EventLogger.Instance.LogEvent("free_upgrade", gameType.ToString(), "show");
                            EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, true);

                            _curUpgradeConsumeType[gameType] = CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times;
                            _freeTypeByUseSeveralCoins = gameType;
                            // This delayed path redraws on its own, since it runs after
                            // RealUpgradeItem's redraw.
                            RefreshAllItemUI();
                        }
                        else
                        {
                            EventLogger.Instance.LogVideoStatus(_FreeUpgradeVideoShowPlace, false);
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// 是否免费升级
        /// </summary>
        /// <param name="upgradeType"></param>
        /// <returns></returns>
        bool IsFreeUpgrade(CNBUpgradeManager.GameUpgradeType upgradeType)
        {
            // True when the type matches either open offer; both offers can be open at once, on
            // one type or on two. Example: _freeUpgradeByTypeNature = coins with
            // _freeTypeByUseSeveralCoins = none gives true only for coins.
            return
                (_freeUpgradeByTypeNature != CNBUpgradeManager.GameUpgradeType.none && upgradeType == _freeUpgradeByTypeNature)
                || (_freeTypeByUseSeveralCoins != CNBUpgradeManager.GameUpgradeType.none && upgradeType == _freeTypeByUseSeveralCoins);
        }

        /// <summary>
        /// The Hashtable must hold both keys named by the public constants, with a boxed
        /// GameUpgradeType and a boxed int, or the unboxing casts throw. A null table or a missing
        /// key is ignored.
        /// </summary>
        void UpgradePlaneFunction(NotificationCenter.Notification notification)
        {
            System.Collections.Hashtable data = notification.data;
            if (data != null)
            {
                if (data.ContainsKey(NotificationUpgradeType)
                    && data.ContainsKey(NotificationUpgradePrice))
                {
                    CNBUpgradeManager.GameUpgradeType upgradeType = (CNBUpgradeManager.GameUpgradeType)data[NotificationUpgradeType];
                    int curPrice = (int)data[NotificationUpgradePrice];
                    UpgradeFunction(upgradeType, curPrice);
                }
            }
        }

        /// <summary>
        /// 升级具体功能
        /// </summary>
        /// <param name="upgradeType"></param>
        void UpgradeFunction(CNBUpgradeManager.GameUpgradeType upgradeType, int curPrice)
        {
            // Setting CurType first lets the setter clear the run count when the type differs from
            // the last request.
            CurType = upgradeType;
            //是否免费升级
            if (IsFreeUpgrade(upgradeType))
            {
                //是免费升级
                //防止多次点击
                if (hasClickVideo)
                {
                    return;
                }

                // Blocks a second free request until the video callback or a no-video branch
                // clears the flag.
                hasClickVideo = true;

                EventLogger.Instance.LogEvent("free_upgrade", upgradeType.ToString(), "click");
                //免费升级按钮点击数
                EventLogger.Instance.LogEvent("main_scene", "click", "free_upgrade");
                if (CNBADShowManager.Instance.IsVideoReady())
                {
                    EventLogger.Instance.LogEvent("free_upgrade", upgradeType.ToString(), "video");
                    // The upgrade is applied from DelayReward 0.2 s of real time after the
                    // callback, and only when reward is true. The flag is cleared at once, before
                    // that delay ends.
                    CNBADShowManager.Instance.ShowVideo(_FreeUpgradeVideoShowPlace, (reward, hasShowVideo) =>
                    {
                        //经检测,unity视频播放时，视频界面的消失先与回调
                        StartCoroutine(DelayReward(reward, upgradeType, curPrice));
                        hasClickVideo = false;
                    });
                }
                else
                {
                    // With no video ready, the switch decides the outcome. When
                    // UpgradeNoAdsSwitcher is false, the upgrade is granted without a video;
                    // otherwise the loading view reports that no video is available and nothing is
                    // upgraded.
                    if (!CNBGlobalFunctionSwitchManager.Instance.UpgradeNoAdsSwitcher)
                    {
                        hasClickVideo = false;
                        RealUpgradeItem(upgradeType, curPrice);
                    }
                    else
                    {
                        hasClickVideo = false;
                        GameObject _InternetLoadingView = CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
                        _InternetLoadingView.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                    }
                }
            }
            else
            {
                // The run count rises before RealUpgradeItem, so CheckIsUseCoinsSeveralTimes sees
                // this upgrade counted.
                if (CNBDataMananger.Instance.Coin >= curPrice)
                {
                    //使用金币升级
                    _continuousUpgradeCurItemByCoinsTimes++;
                    RealUpgradeItem(upgradeType, curPrice);
                }
                else
                {
                    // Too few coins: the transition mask plays, the diamond store opens on its
                    // coin section, and no upgrade happens.
                    MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                    {
                        GameObject dStore = CNBTopWindow.Instance.ShowView("StoreView/CNBDiamondStoreView");
                        CNBDiamondStoreView diamondStoreView = dStore.GetComponent<CNBDiamondStoreView>();
                        diamondStoreView.MoveToCoinView();
                    }, null);
                }
            }
        }

        /// <summary>
        /// 升级使用视频
        /// 为了视频消失后再有升级
        /// </summary>
        /// <param name="reward"></param>
        /// <param name="upgradeType"></param>
        /// <param name="curPrice"></param>
        /// <returns></returns>
        IEnumerator DelayReward(bool reward, CNBUpgradeManager.GameUpgradeType upgradeType, int curPrice)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so this delay also runs while the
            // game is paused.
            yield return new WaitForSecondsRealtime(0.2f);
            if (reward)
            {
                RealUpgradeItem(upgradeType, curPrice);
            }
        }

        /// <summary>
        /// 真正的升级操作
        /// </summary>
        /// <param name="upgradeType"></param>
        /// <param name="curPrice"></param>
        void RealUpgradeItem(CNBUpgradeManager.GameUpgradeType upgradeType, int curPrice)
        {
            // The level-up sound plays only outside Plane game mode.
            if (MonoSingleton<CNBGameController>.Instance.CurGameMode != CNBGameModeConfig.CNBGameModeType.Plane)
            {
                HQSound.PlaySound("CNBCannonLevelUpAudio", false);
            }

            //等级
            int level = 0;
            //升级的key
            string upgradeDetailKey = string.Empty;
            string levelKey = string.Empty;

            // The level is read before the upgrade, so the logs carry the old level. A type
            // outside these four cases leaves level at 0 and both keys empty.
            switch (upgradeType)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    level = MonoSingleton<CNBGameData>.Instance.CurSpeedLevel;
                    upgradeDetailKey = "fire_speed_";
                    levelKey = "upgrade_fire_speed";
                    break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    level = MonoSingleton<CNBGameData>.Instance.CurPowerLevel;
                    upgradeDetailKey = "fire_power_";
                    levelKey = "upgrade_fire_power";
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    level = MonoSingleton<CNBGameData>.Instance.CurCoinLevel;
                    upgradeDetailKey = "coins_";
                    levelKey = "upgrade_coins";
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    level = MonoSingleton<CNBGameData>.Instance.CurOfflineLevel;
                    upgradeDetailKey = "offline_earnings_";
                    levelKey = "upgrade_offline";
                    break;
            }
            //打点
            //升级详情
            EventLogger.Instance.LogEvent(levelKey, "level", level.ToString());
            // Logs a key such as fire_speed_num together with the current game level.
            EventLogger.Instance.LogEvent("ability_level_up", upgradeDetailKey + "num", MonoSingleton<CNBGameData>.Instance.GameLevel.ToString());
            if (IsFreeUpgrade(upgradeType))
            {
                // The consume type tells which offer is used. Its daily count and last time are
                // stored, the type goes back to coins (or to the start-up offer still open on it)
                // and that offer is closed, so one offer gives one free upgrade.
                switch (_curUpgradeConsumeType[upgradeType])
                {
                    case CNBUpgradeManager.UpgradeConsumeType.nature:
                        CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.nature.ToString()) + 1);
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastTime(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), TimeUtils.GetCurrentUTSeconds());
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBUpgradeManager.UpgradeConsumeType.nature.ToString(), _freeUpgradeByTypeNature.ToString());
                        _curUpgradeConsumeType[upgradeType] = CNBUpgradeManager.UpgradeConsumeType.Coin;
                        _freeUpgradeByTypeNature = CNBUpgradeManager.GameUpgradeType.none;
                        break;
                    case CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times:
                        _continuousUpgradeCurItemByCoinsTimes = 0;
                        CNBDataMananger.Instance.SetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), CNBDataMananger.Instance.GetCurDayFreeUpgradeTimes(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString()) + 1);
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastTime(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), TimeUtils.GetCurrentUTSeconds());
                        CNBDataMananger.Instance.SetFreeUpgradeAppearLastType(CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(), string.Empty);
                        _curUpgradeConsumeType[upgradeType] = upgradeType == _freeUpgradeByTypeNature ? CNBUpgradeManager.UpgradeConsumeType.nature : CNBUpgradeManager.UpgradeConsumeType.Coin;
                        _freeTypeByUseSeveralCoins = CNBUpgradeManager.GameUpgradeType.none;
                        break;
                }
                // The free path spends no coins and logs no purchase.
                MonoSingleton<CNBGameData>.Instance.UpgradeFunction(upgradeType);
            }
            else
            {
                // Logs the purchase under a key such as fire_speed_5 for old level 5, then
                // upgrades, then deducts the price.
                Singleton<EventLogger>.Instance.OnGameBuy(upgradeDetailKey + level, 1, curPrice);
                MonoSingleton<CNBGameData>.Instance.UpgradeFunction(upgradeType);
                CNBDataMananger.Instance.Coin -= curPrice;
            }

            //为了重置使用金币次数的升级数
            CheckIsUseCoinsSeveralTimes(curPrice);

            // Redraws after the offer fields were changed above.
            RefreshAllItemUI();

            // Posted after each completed upgrade, paid or free.
            NotificationCenter.DefaultCenter.PostNotification(this, "OnCannonPropertyUpgrade");
        }
    }
}
