/*
 * Runs a two-step upgrade tutorial. If an upgrade is affordable, the first highlighted button
 * hides step one, posts a ChangeMainTab notification for page 3, blocks input with a mask for half
 * a second, then shows step two; otherwise the guide exits. The second button posts an
 * UpgradePlaneFunction notification for a fire-speed upgrade at the current speed cost and exits.
 * Exiting closes this view and opens the next view in the main window queue.
 */
using System.Collections;
using CNBData;
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class PNBUpgradeGuideView : MonoBehaviour
    {
        [SerializeField] private GameObject _step1;
        [SerializeField] private GameObject _step2;
        
        [SerializeField] private RectGuidanceController _mask1;
        [SerializeField] private RectGuidanceController _mask2;
        [SerializeField] private Transform _oval1;
        [SerializeField] private Transform _oval2;
        [SerializeField] private Button _guideBtn1;
        [SerializeField] private Button _guideBtn2;

        /// <summary>
        /// Each guidance mask is pointed at its button's image in Awake, before any Start runs.
        /// </summary>
        private void Awake()
        {
            _mask1.Target = _guideBtn1.image;
            _mask2.Target = _guideBtn2.image;
        }

        private void Start()
        {
            _guideBtn1.onClick.AddListener(() =>
            {
                if (CNBUpgradeManager.Instance.CanUpgrade())
                {
                    _step1.SetActive(false);
                    Hashtable pageTable = new Hashtable { { "pageIndex", 3 } };
                    NotificationCenter.DefaultCenter.PostNotification(this, "ChangeMainTab", pageTable);
                    CNBMaskUtil.ShowMask();
                    // The mask blocks taps while the tab changes; step two appears only after the
                    // 0.5 second delay.
                    StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () =>
                    {
                        CNBMaskUtil.CloseMask();
                        _step2.SetActive(true);
                    }));
                }
                else
                {
                    ExitView();
                }
            });

            _guideBtn2.onClick.AddListener(() =>
            {
                Hashtable upgradeTable = new Hashtable
                {
                    {"NotificationUpgradeType", CNBUpgradeManager.GameUpgradeType.fire_speed},
                    {"NotificationUpgradePrice", CNBUpgradeManager.Instance.CurSpeedCost()}
                };
                NotificationCenter.DefaultCenter.PostNotification(this, "UpgradePlaneFunction", upgradeTable);
                ExitView();
            });

           // Each oval pulses forever: over one second it doubles in scale while fading to
           // transparent, then restarts from its initial state.
           DOTween.Sequence().Append(_oval1.DOScale(2, 1)).Insert(0, _oval1.GetComponent<Image>().DOFade(0, 1))
               .SetEase(Ease.Linear)
               .SetLoops(-1, LoopType.Restart);

           DOTween.Sequence().Append(_oval2.DOScale(2, 1)).Insert(0, _oval2.GetComponent<Image>().DOFade(0, 1))
               .SetEase(Ease.Linear)
               .SetLoops(-1, LoopType.Restart);
        }

        private void ExitView()
        {
            CNBTopWindow.Instance.CloseView("PNBUpgradeGuideView");
            MonoSingleton<CNBMainViewWindowQueue>.Instance.OpenViewInQueue();
        }
    }
}
