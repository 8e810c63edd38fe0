/*
 * Drives the coin and diamond displays. Awake finds both child views by name, Start hides them and
 * subscribes to two notifications and to the game status event, and OnDestroy removes those same
 * subscriptions, so the two must stay paired. Notifications carry a data table whose optional
 * keys, defined in CNBUserPackageNotificationConst, choose which view to show or hide and which
 * colour to apply. Game status changes toggle both views' add images.
 */
using UnityEngine;
using System.Collections.Generic;
using CNBAnimation;
using FennoTro;
using UnityEngine.UI;
using CNBGame;

namespace CNBWindow
{

    /// <summary>
    /// Keys a sender puts in a notification's data table; the handlers look up these string values,
    /// not the field names.
    /// </summary>
    public class CNBUserPackageNotificationConst
    {
        public const string ShowDiamond = "isShow";
        public const string ShowCoin = "isShowCoin";
        public const string DiamondAddState = "DiamondAddStatu";
        public const string CoinAddState = "HideCoinsAdd";
        public const string WithAnim = "WithAnim";
        public const string ChangeColor = "ChangeColor";
    }

    public class CNBUserPackage : MonoSingleton<CNBUserPackage>
    {
        public enum PackageType
        {
            Coin,
            Diamond
        }

        private Dictionary<string, GameObject> _allObjects;

        private CNBDiamondView _diamondView;
        private CNBCoinView _coinView;

        void Awake()
        {
            // Depends on children named exactly CNBCoinView and CNBDiamondView, because the
            // dictionary indexer throws when a key is missing.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _coinView = _allObjects["CNBCoinView"].GetComponent<CNBCoinView>();
            _diamondView = _allObjects["CNBDiamondView"].GetComponent<CNBDiamondView>();
        }

        void Start()
        {
            // Both views begin dismissed and appear only after a show-state notification sets them
            // visible.
            _diamondView.GetComponent<CNBInOutAnim>().Dismiss();
            _coinView.GetComponent<CNBInOutAnim>().Dismiss();
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnUserPackageShowStateChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnUserPackageColorChange);
            MonoSingleton<CNBGameController>.Instance.OnGameStatusChange += OnGameStatusChange;
        }

        void OnGameStatusChange(CNBGameStatus pre, CNBGameStatus cur)
        {
            // Add images show only while the status is Idle; any other status hides them on both
            // views.
            var isShowAdd = cur == CNBGameStatus.Idle;
            _coinView.UpdateAddImg(isShowAdd, true);
            _diamondView.UpdateAddImg(isShowAdd, true);
        }

        public void OnUserPackageShowStateChange(NotificationCenter.Notification notification)
        {
            var table = notification.data;
            // Each key is handled on its own, so one notification may update one view, both or
            // neither; a value must be a boxed bool or the cast throws.
            if (table != null)
            {
                if (table.ContainsKey(CNBUserPackageNotificationConst.ShowDiamond))
                {
                    var show = (bool)table[CNBUserPackageNotificationConst.ShowDiamond];
                    if (!show)
                        _diamondView.GetComponent<CNBInOutAnim>().Dismiss();
                    else
                        _diamondView.GetComponent<CNBInOutAnim>().Show();
                }
                if (table.ContainsKey(CNBUserPackageNotificationConst.ShowCoin))
                {
                    var show = (bool)table[CNBUserPackageNotificationConst.ShowCoin];
                    if (!show)
                        _coinView.GetComponent<CNBInOutAnim>().Dismiss();
                    else
                        _coinView.GetComponent<CNBInOutAnim>().Show();
                }
            }
        }

        public void OnUserPackageColorChange(NotificationCenter.Notification notification)
        {
            var table = notification.data;
            if (table != null && table.ContainsKey(CNBUserPackageNotificationConst.ChangeColor))
            {
                // The value must be a hex colour string; the same colour goes to the coin image
                // and to the diamond add image.
                var color = (string)table[CNBUserPackageNotificationConst.ChangeColor];
                _coinView.coinUI.GetComponent<Image>().color = ColorUtil.HexToColor(color);
                _diamondView.addDiamond.GetComponent<Image>().color = ColorUtil.HexToColor(color);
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

        public Image GetIcon(PackageType type)
        {
            // Starts as the coin icon, so a type matching neither case still returns the coin
            // icon.
            Image img = _coinView.Icon;
            switch (type)
            {
                case PackageType.Coin:
                    img = _coinView.Icon;
                    break;
                case PackageType.Diamond:
                    img = _diamondView.Icon;
                    break;
            }
            return img;
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnUserPackageShowStateChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnUserPackageColorChange);
            // Unsubscribes so the controller's event no longer calls this destroyed object.
            MonoSingleton<CNBGameController>.Instance.OnGameStatusChange -= OnGameStatusChange;
        }
    }
}
