/*
 * Routes window requests through WindowManagerV2, with every method here passing the value 5, and
 * counts how often the gameplay guide has been shown. CreateWindow builds the window for that
 * value, and the other methods then show, check or close views on it.
 */
using UnityEngine;
using CNBGame;

namespace CNBWindow
{
    public class CNBTopWindow : Singleton<CNBTopWindow>
    {
        /// <summary>
        /// Counts ShowPlayGameGuide calls over the singleton's life, so the first call hands the
        /// guide view 1 and the third hands it 3.
        /// </summary>
        private int _showPlayGameGuideTimes;
        
        public void CreateWindow()
        {
            WindowManagerV2.GetWindow(5, true, 20);
        }

        public bool CheckView(string windowName)
        {
            return WindowManagerV2.GetView(windowName, 5) != null;
        }

        public GameObject ShowView(string windowName)
        {
            return WindowManagerV2.ShowView(windowName, 5, false, true, true, 20);
        }

        public void CloseView(string windowName)
        {
            WindowManagerV2.CloseView(5);
        }

        public void ShowPlayGameGuide(Vector3 gunCarriagePosition, GameObject brick, bool swipeLeft)
        {
            ++_showPlayGameGuideTimes;
            // Requires the shown view to carry a CNBGameGuideView component, because RefreshUI is
            // called on the result with no null check.
            CNBGameGuideView guideView = WindowManagerV2.ShowView("CNBGuideView", 5, false, false).GetComponent<CNBGameGuideView>();
            guideView.RefreshUI(gunCarriagePosition, brick, swipeLeft, _showPlayGameGuideTimes);
        }
    }
}
