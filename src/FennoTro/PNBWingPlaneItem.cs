/*
 * Shows one selectable wing-plane entry in a list. Init stores the plane id, sets the icon (grayed
 * while locked) and the frame, wires the click, and subscribes the frame refresh to the manager's
 * side-change and id-change events. Clicking an unlocked plane that is not already on the
 * displayed side assigns it to that side and fires the id-change event. Clicking a locked plane
 * raises ShowUnlockTip with the id instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CNBUtil;
using System;

namespace FennoTro
{
    public class PNBWingPlaneItem : MonoBehaviour
    {
        [SerializeField] private Image _itemFrameImg;      
        [SerializeField] private Image _itemIconImg;

        private int curItemId;

        /// <summary>
        /// The owner assigns this to show unlock information; it receives the id of the locked
        /// plane that was clicked.
        /// </summary>
        public Action<int> ShowUnlockTip;

        /// <summary>
        /// Each call adds a new click listener and new event subscriptions on top of any earlier
        /// ones.
        /// </summary>
        public void Init(int id)
        {
            curItemId = id;

            SetItemIconImg();
            SetItemFrameImg();

            _itemFrameImg.GetComponent<Button>().onClick.AddListener(OnClickListener);

            Singleton<PNBWingPlaneManager>.Instance.OnChangeDisplayPlaneUi += SetItemFrameImg;
            Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId += SetItemFrameImg;
        }

        private void OnDestroy()
        {
            Singleton<PNBWingPlaneManager>.Instance.OnChangeDisplayPlaneUi -= SetItemFrameImg;
            Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId -= SetItemFrameImg;
        }

        private void SetItemIconImg()
        {
            _itemIconImg.sprite = Singleton<PNBWingPlaneManager>.Instance.GetWingPlaneIcon(curItemId);

            if (!Singleton<PNBWingPlaneManager>.Instance.IsUnlocked(curItemId))
            {
                _itemIconImg.material = CNBSpriteLoadHelper.GetImgGrayMaterial();
            }
        }
        /// <summary>
        /// Gives the plane assigned to the displayed side the chosen frame and other unlocked
        /// planes the normal frame. Locked items keep whatever frame they already have.
        /// </summary>
        private void SetItemFrameImg()
        {
            if(Singleton<PNBWingPlaneManager>.Instance.IsUnlocked(curItemId))
            {
                if (Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId() == curItemId)
                {
                    _itemFrameImg.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_wing_plane_choose");
                }
                else
                {
                    _itemFrameImg.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_wing_plane_normal");
                }
            }
        }

        /// <summary>
        /// Clicking the plane already on the displayed side does nothing.
        /// </summary>
        private void OnClickListener()
        {
            if(Singleton<PNBWingPlaneManager>.Instance.IsUnlocked(curItemId)
                && curItemId != Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId())
            {
                if(Singleton<PNBWingPlaneManager>.Instance.IsDisplayLeftPlaneUi)
                {
                    Singleton<PNBWingPlaneManager>.Instance.LeftWingPlaneId = curItemId;
                }
                else
                {
                    Singleton<PNBWingPlaneManager>.Instance.RightWingPlaneId = curItemId;
                }
                // The item fires the manager's event itself, not the id setter. In response the
                // container refreshes its slot icons and arrows, and every item refreshes its
                // frame.
                Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId?.Invoke();
            }

            if (!Singleton<PNBWingPlaneManager>.Instance.IsUnlocked(curItemId))
            {
                ShowUnlockTip?.Invoke(curItemId);
            }
        }
    }
}
