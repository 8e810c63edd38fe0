/*
 * Drives the home-screen entry point to daily tasks. Unity does not call Init, so the owner must
 * call it; it asks the manager to check all task statuses and wires the button. The button posts a
 * package-display notification and opens the tasks view inside a transition. Init also creates a
 * tip badge whose visibility follows HasCompleteTask, updated on each status-change event until
 * the widget is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;
using CNBGame;
using CNBData;
using EvveRix;
using System.Collections;
using System.Collections.Generic;

namespace FennoTro
{

    public class CNBDailyTasksWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        private Button enterBtn;
        private GameObject tip;

        #region UnityCallBack
        public void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            enterBtn = _allObjects["EnterBtn"].GetComponent<Button>();
            CNBDailyFunctionDataManager.Instance.CheckAllTaskStatu();

            enterBtn.onClick.AddListener(() =>
            {
                var sendValue = new Hashtable();
                sendValue.Add("HideCoinsAdd", false);
                sendValue.Add("DiamondAddStatu", false);
                sendValue.Add("WithAnim", false);
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, sendValue);

                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    // The view opens from the transition's callback, not directly from the click.
                    WindowManager.ShowView("DailyTasks/CNBDailyTasksView", 10);
                });
            });


            tip = CNBDailyFunctionDataManager.Instance.CreatWidgetTip(this.transform, new Vector2(-79, 46));
            // Called once before subscribing, so the badge starts in the current state rather than
            // waiting for the next change event.
            OnDailyTaskStatuChange();
            CNBDailyFunctionDataManager.Instance.OnDailyTaskStatuChange += OnDailyTaskStatuChange;
        }

        void OnDestroy()
        {
            CNBDailyFunctionDataManager.Instance.OnDailyTaskStatuChange -= OnDailyTaskStatuChange;
        }
        #endregion

        #region Tools Func
        private void OnDailyTaskStatuChange()
        {
            tip.SetActive(CNBDailyFunctionDataManager.Instance.HasCompleteTask());
        }
        #endregion
    }
}
