/*
 * Drives the home screen's three plane tabs: the main plane tab plus a left and a right wing-plane
 * slot. Start wires the tab buttons, loads the Spine animation for each slot's current wing plane
 * and sets the upgrade arrows. It then subscribes to the wing-plane manager's id-change event, the
 * coin-change event and two named notifications, and OnDestroy removes each of these. A wing-plane
 * tab click first records in the manager which side is shown, then replays the slide-in tween and
 * asks the home tab view to switch. Coin and id changes recheck the arrows, and upgrade
 * notifications spawn particle effects on the tab buttons.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class PNBPlanesContainer : MonoBehaviour
    {
        [SerializeField] private Button _planeTabBtn;
        [SerializeField] private Button _leftPlaneTabBtn;
        [SerializeField] private Button _rightPlaneTabBtn;

        [SerializeField] private GameObject _planeArrowObj;
        [SerializeField] private GameObject _leftPlaneArrowObj;
        [SerializeField] private GameObject _rightPlaneArrowObj;

        [SerializeField] private SkeletonGraphic _leftPlaneAni;
        [SerializeField] private SkeletonGraphic _rightPlaneAni;

        [SerializeField] private PNBHomeTabView _homeTabView;

        [SerializeField] private Sprite _planeContainerBg;
        [SerializeField] private Sprite _planeContainerEmptyBg;

        /// <summary>
        /// Scale for the two effects spawned by a wing-plane upgrade, which sit on the smaller side
        /// slots; the cannon effect on the main tab uses full scale instead.
        /// </summary>
        private readonly Vector3 _upgradeEffectSmallSize = new Vector3(0.6f, 0.6f, 0.6f);

        private void Start()
        {
            AddBtnsListener();
            RefreshWingPlaneIcon();
            ShowUpgradeArrow();

            Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId += OnChangeWingPlaneId;
            Singleton<CNBData.CNBDataMananger>.Instance.OnCoinChange += ShowUpgradeArrow;

            // The notification names match the private handlers OnCannonPropertyUpgrade and
            // OnUpgradeWingPlane below, which are the methods that react to them.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnCannonPropertyUpgrade");
            NotificationCenter.DefaultCenter.AddObserver(this, "OnUpgradeWingPlane");
        }

        /// <summary>
        /// Removes every subscription made in Start, so the singleton events and notifications no
        /// longer reach this object once it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Singleton<PNBWingPlaneManager>.Instance.OnChangeWingPlaneId -= OnChangeWingPlaneId;
            Singleton<CNBData.CNBDataMananger>.Instance.OnCoinChange -= ShowUpgradeArrow;

            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnCannonPropertyUpgrade");
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnUpgradeWingPlane");
        }

        private void AddBtnsListener()
        {
            _planeTabBtn.onClick.AddListener(() =>
            {
                DoChangePlaneTabAni();
                _homeTabView.ChangeToPlaneTab();
            });

            _leftPlaneTabBtn.onClick.AddListener(() =>
            {
                // Setting the flag fires the manager's OnChangeDisplayPlaneUi, which each
                // PNBWingPlaneItem uses to re-mark the plane chosen for this side, before the tab
                // view switches.
                Singleton<PNBWingPlaneManager>.Instance.IsDisplayLeftPlaneUi = true;
                DoChangeWingPlaneTabAni();
                _homeTabView.ChangeToWingPlaneTab();
            });

            _rightPlaneTabBtn.onClick.AddListener(() =>
            {
                Singleton<PNBWingPlaneManager>.Instance.IsDisplayLeftPlaneUi = false;
                DoChangeWingPlaneTabAni();
                _homeTabView.ChangeToWingPlaneTab();
            });
        }

        /// <summary>
        /// Snaps the container to transparent at 50 units below its plane-tab rest height of y
        /// -200, then fades it in and slides it up over 0.3 seconds. A CanvasGroup must be on this
        /// object.
        /// </summary>
        public void DoChangePlaneTabAni()
        {
            transform.GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector2(0, -250);
            transform.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            transform.DOLocalMoveY(-200, 0.3f);
        }

        /// <summary>
        /// Uses the same fade and 50-unit slide as the plane tab, but on the wing-plane tab the
        /// container rests at y 0, starting from y -50.
        /// </summary>
        private void DoChangeWingPlaneTabAni()
        {
            transform.GetComponent<CanvasGroup>().alpha = 0;
            transform.localPosition = new Vector2(0, -50);
            transform.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            transform.DOLocalMoveY(0, 0.3f);
        }

        /// <summary>
        /// Each slot's skeleton is loaded from Resources, with the stored id used in both the
        /// folder and file name; for example, id 3 gives
        /// SpineAssets/WingPlane3/liaoji_3_SkeletonData.
        /// </summary>
        private void RefreshWingPlaneIcon()
        {
            var leftSkeletonData = Resources.Load<SkeletonDataAsset>
                ($"SpineAssets/WingPlane{Singleton<PNBWingPlaneManager>.Instance.LeftWingPlaneId}/liaoji_{Singleton<PNBWingPlaneManager>.Instance.LeftWingPlaneId}_SkeletonData");
            if (leftSkeletonData != null)
            {
                _leftPlaneAni.skeletonDataAsset = leftSkeletonData;
                // Initialize(true) rebuilds the skeleton from the newly assigned asset so the Idle
                // animation can be set on it.
                _leftPlaneAni.Initialize(true); 
                _leftPlaneAni.AnimationState.SetAnimation(0, "Idle", true);
                // Id 2 is drawn at 0.8 scale and every other id at 0.9.
                _leftPlaneAni.transform.localScale = Vector3.one * (Singleton < PNBWingPlaneManager > .Instance.LeftWingPlaneId == 2 ? 0.8f : 0.9f);
                _leftPlaneAni.gameObject.SetActive(true);
                _leftPlaneTabBtn.GetComponent<Image>().sprite = _planeContainerBg;
            }
            else
            {
                // When no asset loads for the id, the slot hides its animation and shows the empty
                // background.
                _leftPlaneAni.gameObject.SetActive(false);
                _leftPlaneTabBtn.GetComponent<Image>().sprite = _planeContainerEmptyBg;
            }

            var rightSkeletonData = Resources.Load<SkeletonDataAsset>
                ($"SpineAssets/WingPlane{Singleton<PNBWingPlaneManager>.Instance.RightWingPlaneId}/liaoji_{Singleton<PNBWingPlaneManager>.Instance.RightWingPlaneId}_SkeletonData");
            if (rightSkeletonData != null)
            {
                _rightPlaneAni.skeletonDataAsset = rightSkeletonData;
                _rightPlaneAni.Initialize(true);
                _rightPlaneAni.AnimationState.SetAnimation(0, "Idle", true);
                _rightPlaneAni.transform.localScale = Vector3.one * (Singleton<PNBWingPlaneManager>.Instance.RightWingPlaneId == 2 ? 0.8f : 0.9f);
                _rightPlaneAni.gameObject.SetActive(true);
                _rightPlaneTabBtn.GetComponent<Image>().sprite = _planeContainerBg; 
            }
            else
            {
                _rightPlaneAni.gameObject.SetActive(false);
                _rightPlaneTabBtn.GetComponent<Image>().sprite = _planeContainerEmptyBg;
            }
        }

        /// <summary>
        /// Each arrow shows when its upgrade is affordable. The main plane checks the upgrade
        /// manager, and each wing slot checks PNBWingPlaneManager.CanUpgrade, which returns false
        /// for an empty slot (id 0).
        /// </summary>
        private void ShowUpgradeArrow()
        {
            _planeArrowObj.SetActive(Singleton<CNBData.CNBUpgradeManager>.Instance.CanUpgrade());
            _leftPlaneArrowObj.SetActive(Singleton<PNBWingPlaneManager>.Instance.CanUpgrade(true));
            _rightPlaneArrowObj.SetActive(Singleton<PNBWingPlaneManager>.Instance.CanUpgrade(false));
        }

        /// <summary>
        /// Runs after a wing plane is picked for either side, so the new skeleton and that plane's
        /// upgrade costs both take effect.
        /// </summary>
        private void OnChangeWingPlaneId()
        {
            RefreshWingPlaneIcon();
            ShowUpgradeArrow();
        }

        /// <summary>
        /// Handles the OnCannonPropertyUpgrade notification: it spawns a pooled upgrade effect,
        /// parents it to the main plane tab, centres it at full scale and plays it.
        /// </summary>
        private void OnCannonPropertyUpgrade()
        {
            GameObject upgradeEffect = TrashMan.spawn(CNBGame.CNBGameViewConst.UpgradeEffect);
            upgradeEffect.transform.SetParent(_planeTabBtn.transform);
            upgradeEffect.transform.localPosition = Vector3.zero;
            upgradeEffect.transform.localScale = Vector3.one;
            upgradeEffect.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Handles OnUpgradeWingPlane, which PNBWingPlaneUpgradeItem posts after a wing-plane
        /// purchase. An effect plays on both side slots, whichever side was upgraded.
        /// </summary>
        private void OnUpgradeWingPlane()
        {
            GameObject upgradeEffect = TrashMan.spawn(CNBGame.CNBGameViewConst.UpgradeEffect);
            upgradeEffect.transform.SetParent(_leftPlaneTabBtn.transform);
            upgradeEffect.transform.localPosition = Vector3.zero;
            upgradeEffect.transform.localScale = _upgradeEffectSmallSize;

            GameObject upgradeEffect2 = TrashMan.spawn(CNBGame.CNBGameViewConst.UpgradeEffect);
            upgradeEffect2.transform.SetParent(_rightPlaneTabBtn.transform);
            upgradeEffect2.transform.localPosition = Vector3.zero;
            upgradeEffect2.transform.localScale = _upgradeEffectSmallSize;

            upgradeEffect.GetComponent<ParticleSystem>().Play();
            upgradeEffect2.GetComponent<ParticleSystem>().Play();
        }
    }
}
