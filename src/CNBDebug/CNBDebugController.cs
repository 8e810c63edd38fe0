/*
 * Shows at most one debug view, loaded from "Debug/CNBDebugView", and only in debug builds. The
 * static field tracks it so repeated calls do not stack copies.
 */
using UnityEngine;

namespace CNBDebug
{
    public class CNBDebugController : Singleton<CNBDebugController>
    {

        private static GameObject debugView;

        public static void ShowDebugView()
        {
            if (!Debug.isDebugBuild)
            {
                return;
            }
            if (debugView != null)
            {
                return;
            }
            GameObject view = Object.Instantiate(Resources.Load<GameObject>("Debug/CNBDebugView"));
            view.transform.localPosition = Vector3.zero;
            view.transform.localScale = Vector3.one;
            // Leaves the instance at the scene root.
            view.transform.parent = null;
            debugView = view;
        }

        public static void DismissDebugView()
        {
            // The field is not cleared here. Unity's overloaded null check treats the destroyed
            // object as null, so ShowDebugView can create it again.
            if (debugView != null)
            {
                Object.Destroy(debugView);
            }
        }
    }


}
