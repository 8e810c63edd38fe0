/*
 * Switches the home screen between the plane tab and the wing-plane tab, starting on the plane
 * tab. The queue holds the shown tab. Choosing a tab enqueues it, and when two are queued the
 * older one is hidden at once. The new tab then fades in and slides to y 0 over 0.3 s.
 */
using CNBData;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class PNBHomeTabView : MonoBehaviour
    {
        [HideInInspector]
        public bool CurTabIsPlane;

        [SerializeField] private GameObject _planeTabObj;
        [SerializeField] private GameObject _wingPlaneTabObj;

        private Queue<GameObject> _curTabQueue = new Queue<GameObject>();

        private void Start()
        {
            ChangeToPlaneTab();
        }

        public void ChangeToPlaneTab()
        {
            CurTabIsPlane = true;
            ChangeTab(_planeTabObj);
        }

        public void ChangeToWingPlaneTab()
        {
            CurTabIsPlane = false;
            ChangeTab(_wingPlaneTabObj);
            _wingPlaneTabObj.GetComponent<PNBWingPlaneUpgradeTab>().SetTargetPos();
        }

        /// <summary>
        /// Choosing the tab already shown queues it twice, so it is hidden and shown again with the
        /// animation.
        /// </summary>
        void ChangeTab(GameObject targetObj)
        {
            _curTabQueue.Enqueue(targetObj);
            if (_curTabQueue.Count > 1)
            {
                GameObject tabObj = _curTabQueue.Dequeue();
                HideTabAnimation(tabObj);
            }
            ShowTabAnimation(targetObj);
        }


        void ShowTabAnimation(GameObject targetObj)
        {
            targetObj.SetActive(true);
            targetObj.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
            targetObj.transform.DOLocalMoveY(0, 0.3f);
        }

        void HideTabAnimation(GameObject targetObj)
        {
            // Hiding resets alpha to 0 and y to -50 instantly, so the next show animates from
            // there.
            targetObj.SetActive(false);
            targetObj.GetComponent<CanvasGroup>().alpha = 0;
            targetObj.transform.DOLocalMoveY(-50, 0);
        }
    }
}
