/*
 * Pause button shown over gameplay. A click pauses the controller and opens the pause view, and
 * the two status methods slide the widget in or out through its CNBInOutAnim.
 */
using System.Collections.Generic;
using CNBAnimation;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBGamePauseWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button _pauseBtn;
        private CNBInOutAnim container;

        public CNBGamePauseWidget()
        {
        }

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            container = GetComponent<CNBInOutAnim>();
            _pauseBtn = _allObjects["PauseBg"].GetComponent<Button>();
        }

        private void Start()
        {
            _pauseBtn.onClick.AddListener(() =>
            {
                // Checking for an already open pause view stops repeated clicks from pausing again
                // or stacking a second view.
                if (!Singleton<CNBTopWindow>.Instance.CheckView("CNBPauseView"))
                {
                    CNBGameController.Instance.GamePause();
                    Singleton<CNBTopWindow>.Instance.ShowView("CNBPauseView");
                }
            });
        }

        public void GameStatuIsGaming()
        {
            container.Show();
        }

        public void GameStatuIsOther()
        {
            container.Dismiss();
        }
    }
}
