/*
 * Shows a short text tip that removes itself. RefreshUI sets the text, waits two seconds and plays
 * the dismiss animation, then one second later asks the top window to close this view by its path.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;
using CNBData;
using CNBAnimation;
using CNBUtil;
using System.Collections.Generic;

namespace FennoTro
{
    public class CNBDailyTasksTip : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private CNBInOutAnim anim;
        private Text description;

        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            description = _allObjects["Description"].GetComponent<Text>();
            anim = this.GetComponent<CNBInOutAnim>();
        }

        public void RefreshUI(string des)
        {
            Init();
            description.text = des;
            StartCoroutine(CNBCoroutineUtil.DelayAction(2f, () =>
            {
                anim.Dismiss();
                // This inner delay gives the dismiss animation time to play before the view is
                // closed.
                StartCoroutine(CNBCoroutineUtil.DelayAction(1f, () =>
                {
                    Singleton<CNBTopWindow>.Instance.CloseView("DailyTasks/CNBDailyTasksTip");
                }));
            }));
        }
    }
}
