/*
 * Shows the user's coin and diamond counters on the home screen and forwards display changes to
 * them. On Start it registers with the default notification center for the user-package show-state
 * notification, and it removes that registration in OnDestroy. The handler reads optional flags
 * from the notification's hashtable and passes them to the coin view, the diamond view or both.
 * The other methods pass scale animations through to a view or return a view's icon image.
 */
using CNBGame;
using FennoTro;
using NotificationCenter;
using UnityEngine.UI;

namespace CNBWindow
{
    /// <summary>
    /// 用户资源在主页界面的显示：coin，diamond
    /// </summary>
    public class CNBHomeUserPackage : MonoSingleton<CNBHomeUserPackage>
    {
        public CNBDiamondView _diamondView;

        public CNBCoinView _coinView;

        private void Start()
        {
            DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnUserPackageShowStateChange);
        }

        /// <summary>
        /// Each flag is handled only when its key is present, so one notification can update either
        /// view or both. Whenever either flag key is present, a bool WithAnim entry must also be
        /// present, because it is cast without a check.
        /// </summary>
        public void OnUserPackageShowStateChange(NotificationCenter.Notification notification)
        {
            System.Collections.Hashtable userInfo = notification.data;

            if (userInfo != null)
            {
                if (userInfo.ContainsKey("HideCoinsAdd"))
                {
                    bool hideCoinsAdd = (bool) userInfo["HideCoinsAdd"];
                    bool withAnim = (bool) userInfo["WithAnim"];
                    _coinView.UpdateAddImg(hideCoinsAdd, withAnim);
                }

                if (userInfo.ContainsKey("DiamondAddStatu"))
                {
                    bool diamondAddStatu = (bool) userInfo["DiamondAddStatu"];
                    bool withAnim = (bool) userInfo["WithAnim"];
                    _diamondView.UpdateAddImg(diamondAddStatu, withAnim);
                }
            }
        }

        public void DiamondScaleAnimation()
        {
            _diamondView.DiamondScaleAnimation();
        }

        public void CoinScaleAnimation()
        {
            _coinView.CoinScaleAnimation();
        }

        public Image GetIcon(CNBUserPackage.PackageType type)
        {
            // The coin icon is the fallback, so any package type other than Coin or Diamond
            // returns the coin view's icon.
            Image ret = _coinView.Icon;
            switch (type)
            {
                case CNBUserPackage.PackageType.Coin:
                    ret = _coinView.Icon;
                    break;
                case CNBUserPackage.PackageType.Diamond:
                    ret = _diamondView.Icon;
                    break;
                default:
                    break;
            }

            return ret;
        }

        private void OnDestroy()
        {
            DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnUserPackageShowStateChange);
        }
    }
}
