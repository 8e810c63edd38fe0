/*
 * Shows the player's diamond balance with a button that opens the diamond store. The number stays
 * current through the data manager's OnDiamondChange event, which is subscribed in Start and
 * removed in OnDestroy. The plus image pops in with a scale sequence if it is active at start.
 * Other code calls UpdateAddImg to enable or hide that button depending on which windows are open,
 * and DiamondScaleAnimation to pulse the number.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBGame;
using EvveRix;
using FennoTro;
using CNBData;
using CNBWindow;

namespace FennoTro
{
    public class CNBDiamondView : MonoBehaviour
    {
        [SerializeField]
        Text diamondNum;
        public Button addDiamond;
        [SerializeField]
        Image addImg;
        public Image Icon;

        bool _canClick = true;
        // Use this for initialization
        void Start()
        {
            // Fills the label before the first change event arrives.
            ShowDiamonds();
            addDiamond.onClick.AddListener(() =>
            {
                MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(delegate
                {
                    Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView");
                }, null);
            });
            Singleton<CNBDataMananger>.Instance.OnDiamondChange += ShowDiamonds;
            if (addImg.gameObject.activeSelf)
            {
                // From() makes the first step start at scale 0 and grow to the current scale. The
                // whole pop lasts 0.11 + 0.11 + 0.183 + 0.037 = 0.44 s, passing through BigScale
                // and SmallScale before settling at 1.
                DOTween.Sequence().Append(addImg.transform.DOScale(0, 0.11f).From())
                .Append(addImg.transform.DOScale(CNBGameDataSetting.BigScale, 0.11f))
                .Append(addImg.transform.DOScale(CNBGameDataSetting.SmallScale, 0.183f))
                .Append(addImg.transform.DOScale(1f, 0.037f))
                .SetAutoKill(true);
            }
        }

        private void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnDiamondChange -= ShowDiamonds;
        }

        void ShowDiamonds()
        {
            diamondNum.text = CNBDataMananger.NumberFormat(Singleton<CNBDataMananger>.Instance.Diamond);
        }

        public void UpdateAddImg(bool show, bool withAnim = true)
        {
            // While neither the home view nor the plane upgrade view is open, a show request only
            // makes the button interactable if a result view or level-up result view is open, and
            // non-interactable otherwise. It then returns early, so no animation plays in this
            // case.
            if (show && WindowManager.GetView("HomeView/PNBHomeView") == null && WindowManager.GetView("CNBPlaneUpgradeView") == null)
            {
                if (WindowManager.GetView("CNBGameResultView") != null || WindowManager.GetView("CNBLevelUpResultView") != null)
                {
                    addDiamond.gameObject.GetComponent<Button>().interactable = true;
                    return;
                }
                addDiamond.gameObject.GetComponent<Button>().interactable = false;
                return;
            }
            addDiamond.gameObject.GetComponent<Button>().interactable = show;
            if (withAnim)
            {
                if (show)
                {
                    DOTween.Sequence().Append(addImg.transform.DOScale(0, 0.11f).From())
                        .Append(addImg.transform.DOScale(CNBGameDataSetting.BigScale, 0.11f))
                        .Append(addImg.transform.DOScale(CNBGameDataSetting.SmallScale, 0.183f))
                        .Append(addImg.transform.DOScale(1f, 0.037f))
                        .SetAutoKill(true);
                    return;
                }
                // The hide sequence runs only while the image is still visible, so repeated hide
                // calls do not restart it; it reverses the pop and also lasts 0.44 s.
                if (addImg.transform.localScale.x > 0f)
                {
                    DOTween.Sequence().Append(addImg.transform.DOScale(CNBGameDataSetting.SmallScale, 0.037f))
                        .Append(addImg.transform.DOScale(CNBGameDataSetting.BigScale, 0.183f))
                        .Append(addImg.transform.DOScale(0, 0.22f))
                        .SetAutoKill(true);
                    return;
                }
            }
            else
            {
                // Without animation the image just tweens to shown or hidden over 0.11 s.
                addImg.transform.DOScale(show ? 1 : 0, 0.11f);
            }
        }

        public void DiamondScaleAnimation()
        {
            // Pulses the number to 1.2x and back in 0.16 s; SetUpdate(true) lets it play while
            // Time.timeScale is zero.
            DOTween.Sequence().Append(diamondNum.transform.DOScale(Vector3.one * 1.2f, 0.08f).SetEase(Ease.Linear))
                .Append(diamondNum.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear)).SetAutoKill(true).SetUpdate(true);
        }
    }
}
