/*
 * Holds window types waiting to be shown over the home view and opens them one at a time. EnQueue
 * adds a type only if it is not already waiting; OpenViewInQueue removes one entry and opens its
 * view, and most views hand OpenViewInQueue back as their close callback so the next entry opens
 * when the current one closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CNBData;
using CNBGame;
using UnityEngine;
using CNBWindow;
using CNBUtil;
using EvveRix;

namespace FennoTro
{
    public class CNBMainViewWindowQueue : MonoSingleton<CNBMainViewWindowQueue>
    {
        /// <summary>
        /// First-in, first-out: windows open in the order they were queued.
        /// </summary>
        Queue<WindowType> _windowQueue = new Queue<WindowType>();

        public void EnQueue(WindowType windowType)
        {
            // 队列重复元素不处理
            if (_windowQueue.Contains(windowType))
            {
                return;
            }
            _windowQueue.Enqueue(windowType);
        }
        
        public void OpenViewInQueue()
        {
            // Without the home view nothing is dequeued, so queued windows wait for a later call.
            if(WindowManager.GetView("HomeView/PNBHomeView") == null)
            {
                return;
            }

            if (_windowQueue.Count < 1)
            {
                return;
            }
            
            // Each call consumes exactly one entry even when its case ends up showing nothing.
            var windowType = _windowQueue.Dequeue();
            switch (windowType)
            {
                case WindowType.UpgradeGuide:
                    // The guide has no close callback here: the guide view calls this again
                    // when it exits. Once skipped, the queue stops until something calls this again.
                    if (Singleton<CNBDataMananger>.Instance.HasShowUpgradeGuide)
                    {
                        return;
                    }
                    // The mask is held for the 0.3 s delay before the guide appears.
                    CNBMaskUtil.ShowMask();
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.3f, ()=>
                    {
                        CNBMaskUtil.CloseMask();
                        Singleton<CNBTopWindow>.Instance.ShowView("PNBUpgradeGuideView");
                        // Setting the flag after showing means later queued guide entries return
                        // early.
                        Singleton<CNBDataMananger>.Instance.HasShowUpgradeGuide = true;
                    }));
                    break;
                case WindowType.OfflineBonus:
                    if (MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())
                    {
                        // With no offline coins the entry is dropped without showing a view or
                        // reopening the queue.
                        var view = Singleton<CNBTopWindow>.Instance.ShowView("CNBOfflineCoinView");
                        view.GetComponent<CNBOfflineCoinView>().InitUI(MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins());
                        view.GetComponent<CNBOfflineCoinView>().OnCloseWindow = OpenViewInQueue;
                    }
                    break;
                case WindowType.DailyReward:
                    // Like the offline bonus, nothing opens and the queue stops once today's
                    // reward is claimed.
                    if (!MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasDailyReward())
                    {
                        return;
                    }
                    // This flag is set before the delay, so it is already true while the mask and
                    // transition are still playing.
                    MonoSingleton<CNBDailyFunctionDataManager>.Instance.HasShowDailyRewardInWindowQueue = true;
                    CNBMaskUtil.ShowMask();
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                    {
                        CNBMaskUtil.CloseMask();
                        // The reward view opens only inside the transition's callback, after the
                        // 0.5 s masked delay.
                        MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                        { 
                            var hashtable = new System.Collections.Hashtable()
                            {
                                {"HideCoinsAdd", false},
                                {"DiamondAddStatu", false},
                                {"WithAnim", false}
                            };
                            // Observers of the user package show-state change receive these three
                            // flags, all false, before the reward view opens.
                            NotificationCenter.DefaultCenter.PostNotification(this, CNBGame.CNBGameNotificationConst.OnUserPackageShowStateChange, hashtable);
                            var view = Singleton<CNBNormalWindow>.Instance.ShowView("DailyReward/DALTALINDailyRewardView");
                            view.GetComponent<DALTALINDailyRewardView>().OnCloseWindow = OpenViewInQueue;
                        });
                    }));
                    break;
                // Any other window type is consumed without effect.
                default:
                    break;
            }
        }
    }
}
