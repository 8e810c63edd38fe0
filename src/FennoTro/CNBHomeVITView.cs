/*
 * Shows the player's vitality on the home view as "current/100" and drives the button that opens
 * the energy store. Start fills the text and subscribes ShowVIT to the data manager's
 * vitality-change event, which OnDestroy unsubscribes. It also makes a click open the store view
 * with its own canvas sorting. The add image works both as the visible purchase hint and as the
 * gate for the button: its active state sets the button's first interactable value, and
 * UpdateAddImg toggles interactability while tweening the image's scale in or out.
 */
using CNBData;
using CNBGame;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    /// <summary>
    /// HomeView里的体力显示
    /// </summary>
    public class CNBHomeVITView : MonoBehaviour
    {
        /// <summary>
        /// 显示当前VIT的Text
        /// </summary>
        [SerializeField] private Text VITNum;

        /// <summary>
        /// 体力组件，包含了相关button
        /// </summary>
        public Transform VITUI;

        /// <summary>
        /// 体力购买按钮
        /// </summary>
        [SerializeField] private Image addImg;

        private int _debugTriggerTimes = 0;

        private void Start()
        {
            // The button starts clickable only if the add image's GameObject is itself active.
            VITUI.gameObject.GetComponent<Button>().interactable = addImg.gameObject.activeSelf;
            ShowVIT();
            Singleton<CNBDataMananger>.Instance.OnVitalityChange += ShowVIT;
            VITUI.gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The store view's canvas overrides sorting and takes order 24, so it is layered
                // by that order rather than by its parent's.
                GameObject go = CNBTopWindow.Instance.ShowView("PNBEnergyStoreView");
                go.GetComponent<Canvas>().overrideSorting = true;
                go.GetComponent<Canvas>().sortingOrder = 24;
            });

            // Pop-in: the image scales from 0 up to its current scale, overshoots to BigScale,
            // settles to SmallScale, then returns to 1. The whole sequence takes 0.11 + 0.11 +
            // 0.183 + 0.037 = 0.44 s.
            DOTween.Sequence()
                .Append(addImg.transform.DOScale(0, 0.11f)
                    .From())
                .Append(addImg.transform.DOScale(CNBGameDataSetting.BigScale, 0.11f))
                .Append(addImg.transform.DOScale(CNBGameDataSetting.SmallScale, 0.183f))
                .Append(addImg.transform.DOScale(1f, 0.037f))
                .SetAutoKill();
        }

        public void UpdateAddImg(bool show, bool withAnim = true)
        {
            // When the window manager returns neither the home view nor the plane upgrade view,
            // the button is disabled and no scale change runs.
            if (!WindowManager.GetView("HomeView/PNBHomeView") && !WindowManager.GetView("CNBPlaneUpgradeView"))
            {
                VITUI.gameObject.GetComponent<Button>().interactable = false;
                return;
            }

            VITUI.gameObject.GetComponent<Button>().interactable = show;
            if (withAnim)
            {
                if (show)
                {
                    DOTween.Sequence()
                        .Append(addImg.transform.DOScale(0, 0.11f)
                            .From())
                        .Append(addImg.transform.DOScale(CNBGameDataSetting.BigScale, 0.11f))
                        .Append(addImg.transform.DOScale(CNBGameDataSetting.SmallScale, 0.183f))
                        .Append(addImg.transform.DOScale(1f, 0.037f))
                        .SetAutoKill();
                }
                else
                {
                    // The hide animation runs only while the image is still visible (scale x above
                    // 0), so a second hide does not replay it. It goes SmallScale, then BigScale,
                    // then 0, taking 0.44 s in total.
                    if (addImg.transform.localScale.x > 0)
                    {
                        DOTween.Sequence()
                            .Append(addImg.transform.DOScale(CNBGameDataSetting.SmallScale, 0.037f))
                            .Append(addImg.transform.DOScale(CNBGameDataSetting.BigScale, 0.183f))
                            .Append(addImg.transform.DOScale(0, 0.22f))
                            .SetAutoKill();
                    }
                }
            }
            else
            {
                // Without animation the image goes straight to its end scale over 0.11 s: 1 when
                // shown, 0 when hidden.
                addImg.transform.DOScale(show ? 1f : 0, 0.11f);
            }
        }

        private void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnVitalityChange -= ShowVIT;
        }

        /// <summary>
        /// 显示体力相关UI，当体力发生改变的时候监听的action
        /// </summary>
        private void ShowVIT()
        {
            int vit = Singleton<CNBDataMananger>.Instance.Vitality;
            // The maximum shown is fixed at 100, so a vitality of 37 displays as "37/100".
            VITNum.text = vit + "/" + 100;
        }

        private void WhenAddVIT()
        {
            DOTween.Sequence()
                .Append(VITUI.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Linear))
                .Append(VITUI.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));
        }
    }
}
