/*
 * Runs the home screen. It registers for notifications, sets up the daily widgets and the queue of
 * start-up pop-ups, sets the background music volume from the open windows, and starts a game from
 * the start button. EnterGame checks the tab and the energy first. It then plays a transition
 * whose callback starts the game and replaces the home view with the score view.
 */
using CNBData;
using CNBGame;
using EvveRix;
using CNBWindow;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class PNBHomeView : MonoBehaviour
    {
        [SerializeField]
        private Button _EnterGameBtn;
        [SerializeField]
        private PNBHomeTabView _tabView;
        [SerializeField]
        private Transform _planesContainerTra;

        Transform windowNormal;
        Transform window5;

        private void Awake()
        {
            // Posts OnBackToMainUI and counts visits to the main view. OnEnterGame is registered
            // under the name of the handler method below.
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnBackToMainUI);
            NotificationCenter.DefaultCenter.AddObserver(this, "OnEnterGame");
            NotificationCenter.DefaultCenter.AddObserver(this, "OnShowStore");
            CNBDataMananger.Instance.EnterMainViewTimes++;
        }

        void Start()
        {
            _EnterGameBtn.onClick.AddListener(EnterGame);
            // The guide-level start is logged while the guide is unseen; OnEnterGame logs its
            // finish.
            if (!CNBDataMananger.Instance.HasShowGuide)
            {
                EventLogger.Instance.OnStartGameLevel("swipe_to_shoot");
            }

            // Sends three flags, all true, to listeners of OnUserPackageShowStateChange.
            System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
            hashTable.Add("HideCoinsAdd", true);
            hashTable.Add("DiamondAddStatu", true);
            hashTable.Add("WithAnim", true);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, hashTable);

            // Both windows are looked up by name once. Update reads their child counts every
            // frame, so both objects must exist by now.
            windowNormal = GameObject.Find("Window(Normal)").transform;
            window5 = GameObject.Find("Window(5)").transform;
            // Passing true includes inactive children, so widgets under hidden objects are
            // initialised too.
            foreach (var dailyTasksWidget in GetComponentsInChildren<CNBDailyTasksWidget>(true))
            {
                dailyTasksWidget.Init();
            }
            foreach (var dailyRewardWidget in GetComponentsInChildren<DALTALINDailyRewardWidget>(true))
            {
                dailyRewardWidget.Init();
            }

            // The home pop-ups open one after another, each once the one before closes: the
            // upgrade guide while it is unseen and an upgrade is affordable, the offline bonus
            // while coins wait, and the daily reward once per session.
            var windowQueue = MonoSingleton<CNBMainViewWindowQueue>.Instance;
            if (!CNBDataMananger.Instance.HasShowUpgradeGuide && CNBUpgradeManager.Instance.CanUpgrade())
            {
                windowQueue.EnQueue(WindowType.UpgradeGuide);
            }
            if (MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())
            {
                windowQueue.EnQueue(WindowType.OfflineBonus);
            }
            if (!MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasShowDailyRewardInWindowQueue)
            {
                windowQueue.EnQueue(WindowType.DailyReward);
            }
            windowQueue.OpenViewInQueue();
        }

        // Update is called once per frame
        void Update()
        {
            // Music is at 0.6 only when Window(Normal) has exactly two children and Window(5) has
            // none; any other count lowers it to 0.2.
            if (windowNormal.childCount == 2 && window5.childCount == 0)
            {
                HQSound.SetSingleAudioVolume("CNBMainBgAudio", 0.6f);
            }
            else
            {
                HQSound.SetSingleAudioVolume("CNBMainBgAudio", 0.2f);
            }
            if (Input.GetKeyDown(KeyCode.Escape)) // 如果按返回键
            {
                // The leave dialog opens only when IsOnlyMainView returns true.
                if (!CNBOfflineDataManager.IsOnlyMainView()) return;
                CNBTopWindow.Instance.ShowView("PNBLeaveGameView");
            }
        }

        private void OnDestroy()
        {
            HQSound.StopAudio("CNBMainBgAudio");
        }

        /// <summary>
        /// 点击开始游戏
        /// </summary>
        public void EnterGame()
        {
            // On the wing-plane tab, the button only switches back to the plane tab with its
            // animation; a further press starts the game.
            if (!_tabView.CurTabIsPlane)
            {
                _planesContainerTra.GetComponent<PNBPlanesContainer>().DoChangePlaneTabAni();
                _tabView.ChangeToPlaneTab();
                return;
            }
            // With too little energy the game does not start. The energy store opens instead, with
            // its canvas sorting overridden to order 24.
            if (CNBDataMananger.Instance.Vitality < CNBGameController.PNBEachGameNeedEnergy)
            {
                GameObject energyView = CNBTopWindow.Instance.ShowView("PNBEnergyStoreView");
                energyView.GetComponent<Canvas>().overrideSorting = true;
                energyView.GetComponent<Canvas>().sortingOrder = 24;
                return;
            }
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                //炸弹如果在回到主页还有购物和升级2个页面显示，那么会挡住炸弹接受手势事件，强制垃圾回收，销毁之前没有销毁的购物UI
                GC.Collect();
                //更新选中的pnb孔雀屏第几关
                MonoSingleton<CNBGameController>.Instance.CurrentGameLevel = MonoSingleton<CNBGameData>.Instance.GameLevel;
                OnEnterGame();
            }, null);

        }

        void OnEnterGame()
        {
            Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "start_area");
            // The first start marks the guide as done and logs the guide level as finished, so the
            // start log in Start is matched once.
            if (!CNBDataMananger.Instance.HasShowGuide)
            {
                Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_shoot");
                {
                    CNBDataMananger.Instance.HasShowGuide = true;
                }
            }
            // GameStart runs before the home view closes and the score view opens.
            MonoSingleton<CNBGameController>.Instance.GameStart();
            WindowManager.CloseView("HomeView/PNBHomeView");
            WindowManager.ShowView("CNBScoreView", 10);
        }
    }
}
