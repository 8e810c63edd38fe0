/*
 * A scrolling map of every level, built on LoopListView2. Levels come in blocks of 30, and each
 * block is spread over four item prefabs that start at block levels 1, 9, 17 and 24.
 * OnGetItemByIndex maps a list index to a prefab and its first level. MoveItemToCurGameLevel
 * inverts that mapping to scroll to the current level, and CountInitItemNum sizes the list. The
 * back-to-current button is shown and given its arrow from the visibility notifications posted by
 * the ongoing level slot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBGame;
using EvveRix;
using CNBWindow;
using SuperScrollView;

namespace PNBViewMap
{
    public class PNBMapView : MonoBehaviour
    {
        [SerializeField] private Button _backBtn;
        [SerializeField] private Button _backToCurBtn;
        [SerializeField] private LoopListView2 _loopListView;
        [SerializeField] private Sprite _upToCurSprite;
        [SerializeField] private Sprite _downToCurSprite;
        /// <summary>
        /// Optional hooks. When OnClickLevelBtn is null, level taps post the enter-game
        /// notifications themselves.
        /// </summary>
        public Action OnClickBackBtn;
        public Action OnClickLevelBtn;
        public const string OnCurLevelIsVisible = "OnCurLevelIsVisible";
        public const string CurLevelIsDown = "CurLevelIsDown";
        private bool _needShowAnimation;
        private bool _hasCallInitView;
        private int _levelCount;

        private void Start()
        {
            // Registers for the name that matches the OnCurMapLevelIsVisible handler below.
            // OnDestroy removes the registration.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnCurMapLevelIsVisible");
            NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide");
            _backBtn.onClick.AddListener(() =>
            {
                OnExitMapView();
                if (OnClickBackBtn != null)
                {
                    OnClickBackBtn();
                }
            });
            _backToCurBtn.onClick.AddListener(MoveItemToCurGameLevel);
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnCurMapLevelIsVisible");
        }

        private void OnExitMapView()
        {
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                var data = new Hashtable
                {
                    {"isShowCoin", true},
                    {"isShow", true}
                };
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, data);
                Singleton<CNBNormalWindow>.Instance.CloseView("Map/PNBMapView");
                var ht = new Hashtable();
                ht.Add("show", true);
                NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", ht);
            });
        }

        public void InitMap(bool needShowAnimation = false)
        {
            // The map shows every level of the level table; without one the guard returns before
            // the list is set up.
            _levelCount = CNBGameDataSetting.SingleBrickScoreStageLevelParameterCountConfig.Count;
            // Computed before the guard; an empty table gives 0 items.
            var itemNum = CountInitItemNum(_levelCount);
            if (_levelCount < 1)
            {
                return;
            }
            // Stored before InitListView so that items built during setup already see the flag.
            _needShowAnimation = needShowAnimation;
            _loopListView.InitListView(itemNum, OnGetItemByIndex);
            MoveItemToCurGameLevel();
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // The first request after creation, and any negative index, returns no item. Only
            // requests after the flag is set build items.
            if (index < 0 || !_hasCallInitView)
            {
                _hasCallInitView = true;
                return null;
            }
            LoopListViewItem2 item;
            // Example: index 5 gives mod 1 and basic 30, so it uses PNBMapItem2 starting at level
            // 39. Index 3 gives PNBMapItem4 starting at level 24.
            var mod = index % 4;
            var basic = index / 4 * 30;
            switch (mod)
            {
                case 0:
                    item = listView.NewListViewItem("PNBMapItem1");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(basic + 1, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
                case 1:
                    item = listView.NewListViewItem("PNBMapItem2");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(basic + 9, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
                case 2:
                    item = listView.NewListViewItem("PNBMapItem3");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(basic + 17, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
                default:
                    item = listView.NewListViewItem("PNBMapItem4");
                    item.GetComponent<PNBMapItemBase>().RefreshUI(basic + 24, _levelCount, _needShowAnimation, OnClickLevelBtn);
                    break;
            }
            return item;
        }

        private void MoveItemToCurGameLevel()
        {
            var gameLevel = MonoSingleton<CNBGameData>.Instance.GameLevel;
            // The inverse of OnGetItemByIndex; e.g. level 40 gives group 1, value 10, item 5, slot
            // 1, and level 30 gives group 0, value 30, item 3, slot 6.
            var group = (gameLevel - 1) / 30;
            var value = (gameLevel - 1) % 30 + 1;
            var mod = 0;
            var slot = 0;
            if (value < 9)
            {
                mod = 0;
                slot = value - 1;
            }
            else if (value < 17)
            {
                mod = 1;
                slot = value - 9;
            }
            else if (value < 24)
            {
                mod = 2;
                slot = value - 17;
            }
            else
            {
                mod = 3;
                slot = value - 24;
            }
            // The offset falls as the slot rises: slot 0 gives 700, slot 4 gives 0 and slot 6
            // gives -350.
            _loopListView.MovePanelToItemIndex(group * 4 + mod, (4 - slot) / 4f * 700f);
        }

        private int CountInitItemNum(int levelCount)
        {
            // Reads _levelCount, which InitMap assigns just before calling here. Example: 45
            // levels gives 4 items for the first block. The remainder of 15 is below 17, so 2 more
            // items are added, for 6 in total. 0 levels gives 0.
            var num = _levelCount / 30 * 4;
            var mod = _levelCount % 30;
            if (mod == 0)
            {
                return num;
            }
            else if (mod < 9)
            {
                num += 1;
                return num;
            }
            else if (mod < 17)
            {
                num += 2;
                return num;
            }
            else if (mod < 24)
            {
                num += 3;
                return num;
            }
            else
            {
                num += 4;
                return num;
            }
        }

        /// <summary>
        /// The direction flag picks the arrow sprite. The button is shown only while the current
        /// level is out of view.
        /// </summary>
        private void OnCurMapLevelIsVisible(NotificationCenter.Notification notification)
        {
            var ht = notification.data;
            if (ht != null)
            {
                if (ht.ContainsKey(CurLevelIsDown))
                {
                    _backToCurBtn.image.sprite = (bool)ht[CurLevelIsDown] ? _downToCurSprite : _upToCurSprite;
                }
                if (ht.ContainsKey(OnCurLevelIsVisible))
                {
                    _backToCurBtn.gameObject.SetActive(!(bool)ht[OnCurLevelIsVisible]);
                }
            }
        }

        /// <summary>
        /// Static, so it needs no map instance. It closes the result, score and boss HP windows,
        /// hides the gun carriage and opens the home view. The game is reset last.
        /// </summary>
        public static void OnBackToMain()
        {
            WindowManager.CloseView("CNBLevelUpResultView");
            WindowManager.CloseView("CNBScoreView");
            WindowManager.CloseWindow("CNBBossHPView");
            MonoSingleton<CNBGunCarriage>.Instance.SetGunCarriageActive(false);
            WindowManager.ShowView("HomeView/PNBHomeView", 10);
            MonoSingleton<CNBGameController>.Instance.ResetGame();
        }
    }
}
