/*
 * A coin counter for the top bar. It shows the formatted coin total and refreshes it on each
 * OnCoinChange until destroyed. Clicking the coin area opens the diamond store at its coin
 * section, and the icon opens the debug view. UpdateAddImg decides, from the windows currently
 * open, whether the coin area is clickable and whether the add icon pops in or out.
 */
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBCoinView : MonoBehaviour
    {
        [SerializeField] private Text coinNum;
        public Transform coinUI;
        
        [SerializeField] private Image addImg;
        
        public Image Icon;
        private int _debugTriggerTimes = 0;
        private bool _canClick = true;
        private void Start()
        {
            // The coin button starts clickable only if the add icon is active.
            coinUI.gameObject.GetComponent<Button>().interactable = addImg.gameObject.activeSelf;
            
            ShowCoin();
            // Subscribed here and unsubscribed in OnDestroy, so the manager holds no handler after
            // the view is gone.
            Singleton<CNBDataMananger>.Instance.OnCoinChange += ShowCoin;
            
            // The icon's click handler is replaced rather than added to.
            CustomEventListener.Get(Icon.gameObject).onClick = go=>
            {
                CNBDebug.CNBDebugController.ShowDebugView();
            };
            // The store view is shown and scrolled to coins only after the transition mask plays.
            coinUI.gameObject.GetComponent<Button>().onClick.AddListener((() =>
            {   
                MonoSingleton<EvveRix.CNBTransitionMask>.Instance.PlayOnce(() =>
                {
                    CNBDiamondStoreView view = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                    view.MoveToCoinView();
                });
            }));
            
            // From() makes the first step grow from 0 to the current scale. It then goes to
            // BigScale, SmallScale and finally 1, taking 0.11+0.11+0.183+0.037 = 0.44 seconds.
            if (addImg.gameObject.activeSelf)
            {
                   Sequence numSequence = DOTween.Sequence();
                   numSequence.Append(addImg.transform.DOScale(0, 0.11f).From()).Append(addImg.transform.DOScale(CNBGame.CNBGameDataSetting.BigScale, 0.11f))
                       .Append(addImg.transform.DOScale(CNBGame.CNBGameDataSetting.SmallScale, 0.183f)).Append(addImg.transform.DOScale(1, 0.037f)).
                       SetAutoKill(true);
            }
        }

        public void UpdateAddImg(bool show,bool withAnim = true)
        {
            // Only with the home or plane upgrade view open does this change the add icon, and the
            // button follows show.
            if (WindowManager.GetView("HomeView/PNBHomeView") != null || WindowManager.GetView("CNBPlaneUpgradeView") != null)
            {
                coinUI.gameObject.GetComponent<Button>().interactable = show;
                
                if (withAnim)
                {
                    if (show)
                    {
                        Sequence numSequence = DOTween.Sequence();
                        numSequence.Append(addImg.transform.DOScale(0, 0.11f).From()).Append(addImg.transform.DOScale(CNBGame.CNBGameDataSetting.BigScale, 0.11f))
                            .Append(addImg.transform.DOScale(CNBGame.CNBGameDataSetting.SmallScale, 0.183f)).Append(addImg.transform.DOScale(1, 0.037f)).
                            SetAutoKill(true);
                    }
                    else if (addImg.transform.localScale.x > 0)
                    {
                        Sequence imgSequence = DOTween.Sequence();
                        imgSequence.Append(addImg.transform.DOScale(CNBGame.CNBGameDataSetting.SmallScale, 0.037f))
                            .Append(addImg.transform.DOScale(CNBGame.CNBGameDataSetting.BigScale, 0.183f))
                            .Append(addImg.transform.DOScale(0, 0.22f)).
                            SetAutoKill(true);
                    }
                }
                else
                {
                    // Without the pop animation the icon just tweens quickly to shown or hidden.
                    addImg.transform.DOScale(show ? 1 : 0, 0.11f);
                }
                return;
            }
            else if (WindowManager.GetView("CNBGameResultView") != null || WindowManager.GetView("CNBLevelUpResultView") != null)
            {
                coinUI.gameObject.GetComponent<Button>().interactable = true;
            }
            else
            {
                // With none of those views open, the coin area cannot be clicked.
                coinUI.gameObject.GetComponent<Button>().interactable = false;
            }
        }

        private void OnDestroy()
        {
            Singleton<CNBDataMananger>.Instance.OnCoinChange -= ShowCoin;
        }

        private void ShowCoin()
        {
            // Reads the current total from the data manager instead of taking it as an argument,
            // so the method works as an event handler.
            coinNum.text = CNBDataMananger.NumberFormat(Singleton<CNBDataMananger>.Instance.Coin);
        }

        public void CoinScaleAnimation()
        {
            Sequence moveSequence = DOTween.Sequence();
            // SetUpdate(true) uses unscaled time, so the pulse still plays while the game is
            // paused.
            moveSequence.Append(coinNum.transform.DOScale(Vector3.one * 1.2f, 0.08f).SetEase(Ease.Linear))
                .Append(coinNum.transform.DOScale(Vector3.one , 0.08f).SetEase(Ease.Linear))
                .SetAutoKill(true).SetUpdate(true);
        }

        public void ChangeViewPosition(bool isShowDiamond)
        {

            var rectTransform = coinUI.transform as RectTransform;
            // Equal min and max anchors pin the coin area to one point: x 0.407 when a diamond
            // view is shown, 0.704 otherwise, at 0.945 of the height.
            var xNum = isShowDiamond ? 0.407f : 0.704f;
            rectTransform.anchorMin = new Vector2(xNum,0.945f);
            rectTransform.anchorMax = new Vector2(xNum, 0.945f);
        }
    }
}
