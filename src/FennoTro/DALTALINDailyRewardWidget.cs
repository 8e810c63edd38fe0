/*
 * Binds the daily reward entry button on a home widget; Init must be called to wire it and to
 * create the manager's tip under this transform at offset (-79, 46). A click does nothing when
 * HasDailyReward is false. Otherwise it posts the same package display state the reward view sets
 * in Start, then opens that view through the transition mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class DALTALINDailyRewardWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button enterBtn;
        private GameObject tip;
        public void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            enterBtn = _allObjects["EnterBtn"].GetComponent<Button>();
            tip = MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.CreatWidgetTip(transform,new Vector2(-79, 46));
            enterBtn.onClick.AddListener(() =>
            {
                if (!MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.HasDailyReward()) return;
                Hashtable packageTable = new Hashtable();
                packageTable.Add("HideCoinsAdd", false);
                packageTable.Add("DiamondAddStatu", false);
                packageTable.Add("WithAnim", false);
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGame.CNBGameNotificationConst.OnUserPackageShowStateChange, packageTable);
                MonoSingleton<EvveRix.CNBTransitionMask>.Instance.PlayOnce(()=> {
                    WindowManager.ShowView("DailyReward/DALTALINDailyRewardView", 10);
                }, null);
            });
        }
    }
}
