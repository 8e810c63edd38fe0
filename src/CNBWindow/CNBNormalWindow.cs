/*
 * Exposes WindowManager through a singleton so windows can be checked, shown, fetched and closed
 * by name; each call forwards straight to WindowManager, and ShowView always passes the value 10.
 */
using UnityEngine;

namespace CNBWindow
{
    public class CNBNormalWindow : Singleton<CNBNormalWindow>
    {
        /// <summary>
        /// True when WindowManager returns a view for the name, false when it returns null.
        /// </summary>
        public bool CheckView(string windowName)
        {
            return WindowManager.GetView(windowName) != null;
        }

        public GameObject ShowView(string windowName)
        {
            return WindowManager.ShowView(windowName, 10);
        }

        public GameObject GetView(string windowName)
        {
            return WindowManager.GetView(windowName);
        }

        public void CloseView(string windowName)
        {
            WindowManager.CloseView(windowName);
        }
    }
}
