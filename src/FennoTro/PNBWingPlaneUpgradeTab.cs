/*
 * Builds a horizontal list with one item for each wing plane id, from 1 to AllWingPlaneCount. It
 * scrolls that list to the manager's LeftWingPlaneId and shows the upgrade panel for the plane
 * currently chosen for upgrade. Items can request a short unlock-level tip, which fades out by
 * itself. The tab subscribes to the manager's id-change event in Start and unsubscribes in
 * OnDestroy, so the upgrade panel is rebuilt whenever the selection changes.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace FennoTro
{
    public class PNBWingPlaneUpgradeTab : MonoBehaviour
    {
        [SerializeField] private Transform _wingPlaneItemContent;
        [SerializeField] private ScrollRect _wingPlaneScrollRect;

        [SerializeField] private GameObject _wingPlaneUpgradeItemContent;
        [SerializeField] private PNBWingPlaneUpgradeItem _wingPlaneSpecialUpgradeItem;
        [SerializeField] private PNBWingPlaneUpgradeItem _wingPlanePowerUpgradeItem;

        [SerializeField] private GameObject _tipObj;
        [SerializeField] private Text _tipText;

        private void Start()
        {
            InitWingPlane();
            InitUpgradeItem();
            // Subscribing after the first InitUpgradeItem avoids a double build. The matching
            // removal in OnDestroy keeps the singleton from calling into a destroyed tab.
            Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId += InitUpgradeItem;
        }

        private void OnDestroy()
        {
            Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId -= InitUpgradeItem;
        }

        private void InitWingPlane()
        {
            var obj = AssetUtils.GetView("HomeView/WingPlane/PNBWingPlaneItem");
            for (var i = 1; i <= PNBWingPlaneManager.AllWingPlaneCount; i++)
            {
                var item = Instantiate(obj, _wingPlaneItemContent).GetComponent<PNBWingPlaneItem>();
                item.Init(i);
                item.ShowUnlockTip = (id) =>
                {
                    // While a tip is showing, new requests are ignored, so a running fade is never
                    // restarted or stacked.
                    if (_tipObj.activeSelf)
                    {
                        return;
                    }
                    _tipText.text = $"Unlock at level <color=#00f2ff>{Singleton<PNBWingPlaneManager>.Instance.GetUnlockLevelNum(id)}</color>";
                    _tipObj.SetActive(true);
                    var seq = DOTween.Sequence();
                    seq.AppendInterval(2f).Append(_tipObj.GetComponent<CanvasGroup>().DOFade(0f, 1f));
                    seq.OnComplete(() =>
                    {
                        _tipObj.SetActive(false);
                        // Alpha goes back to 1 here because the fade leaves it at 0, and the next
                        // tip must start fully visible.
                        _tipObj.GetComponent<CanvasGroup>().alpha = 1f;
                    });
                    // Unscaled time keeps the 2-second wait and the 1-second fade running even
                    // when Time.timeScale is lowered.
                    seq.SetUpdate(true);
                    seq.SetAutoKill(true);
                };
            }
            // The layout is rebuilt at once so the content has its final width before the
            // normalized scroll position is set.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_wingPlaneItemContent.GetComponent<RectTransform>());
            SetTargetPos();
        }

        public void SetTargetPos()
        {
            // Maps the id onto the 0..1 scroll range in steps of one sixth: id 1 gives 0, id 4
            // gives 0.5 and id 7 gives 1.
            _wingPlaneScrollRect.horizontalNormalizedPosition = (Singleton<PNBWingPlaneManager>.Instance.LeftWingPlaneId - 1f) / 6f;
        }

        private void InitUpgradeItem()
        {
            // An id of 0 means there is no plane to upgrade, so the whole upgrade panel is hidden.
            if (Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId() != 0)
            {
                _wingPlaneUpgradeItemContent.SetActive(true);
                OnChangeWingPlane();
            }
            else
            {
                _wingPlaneUpgradeItemContent.SetActive(false);
            }
        }

        private void OnChangeWingPlane()
        {
            _wingPlaneSpecialUpgradeItem.InitSpecial();
            _wingPlanePowerUpgradeItem.InitPower();
        }
    }
}
