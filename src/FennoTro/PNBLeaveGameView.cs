/*
 * A confirm-exit window: its exit button quits the application and its back button closes the
 * window. Its destroy hook asks the top window layer to close this view by name.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EvveRix;
using CNBWindow;

namespace FennoTro
{
    public class PNBLeaveGameView : CNBWindowBase
    {
        public Button ExitBtn;
        public Button BackBtn;

        void Awake()
        {
            OnAwake();
        }

        void Start()
        {
            OnStart();
            ExitBtn.onClick.AddListener(Application.Quit);
            BackBtn.onClick.AddListener(Close);
        }

        protected override void DestroyAction()
        {
            Singleton<CNBTopWindow>.Instance.CloseView("PNBLeaveGameView");
        }
    }
}
