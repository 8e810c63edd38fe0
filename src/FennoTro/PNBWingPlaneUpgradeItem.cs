/*
 * Drives one upgrade row on the wing-plane panel, set up for either the power or the special
 * property of the plane on the displayed side. InitPower or InitSpecial reads the plane's current
 * level entry into the price, level and max-level fields and shows its value. RefreshUI then
 * styles the row from those fields and the coin balance, and reruns on every coin change. An
 * affordable click saves the next level, deducts the price, reloads the row and posts
 * OnUpgradeWingPlane; an unaffordable one opens the coin store behind a transition.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CNBGame;
using CNBGameModel;
using CNBUtil;
using DG.Tweening;
using System;

namespace FennoTro
{
    public class PNBWingPlaneUpgradeItem : MonoBehaviour
    {
        private const string TITLE_FONT_MATERIAL_BLUE_PATH = "Font/Hind-Bold UpgradeItem(Blue)";
        private const string TITLE_FONT_MATERIAL_GRAY_PATH = "Font/Hind-Bold UpgradeItem(Gray)";
        private const string TITLE_FONT_MATERIAL_ORANGE_PATH = "Font/Hind-Bold UpgradeItem(Orange)";

        [SerializeField] private TextMeshProUGUI _itemTitleText;
        [SerializeField] private Button _upgradeBtn;
        [SerializeField] private Image _propertyIcon;
        [SerializeField] private Image _coinIcon;
        [SerializeField] private Text _propertyText;
        [SerializeField] private Text _priceText;

        private int curPrice;
        private int curPropertyLevel;
        /// <summary>
        /// Holds the table's entry count; a level at or above it counts as fully upgraded.
        /// </summary>
        private int curPropertyMaxLevel;
        /// <summary>
        /// Chooses which level setter and which colour scheme this row uses, and is set by
        /// whichever Init ran last.
        /// </summary>
        private bool isPowerProperty;
        private float priceTextX;

        private void Awake()
        {
            // Captured before any move so RefreshUI can return the price text to this x after
            // centring it at max level.
            priceTextX = _priceText.transform.localPosition.x;
        }

        private void Start()
        {
            Singleton<CNBData.CNBDataMananger>.Instance.OnCoinChange += RefreshUI;
            _upgradeBtn.onClick.AddListener(OnClickUpgrade);
        }

        private void OnDestroy()
        {
            Singleton<CNBData.CNBDataMananger>.Instance.OnCoinChange -= RefreshUI;
        }

        /// <summary>
        /// Requires a plane with loaded data on the displayed side, because GetWingPlaneData
        /// returns null for an empty side. Unlike InitSpecial, this variant leaves the title text
        /// unchanged.
        /// </summary>
        public void InitPower()
        {
            int curPlaneId = Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId();
            var powerPropertyDatas = Singleton<PNBWingPlaneManager>.Instance.GetWingPlaneData(curPlaneId).UpgradePowerProperty;
            var powerProperty = powerPropertyDatas[Singleton<PNBWingPlaneManager>.Instance.GetPowerLevel(curPlaneId)];

            isPowerProperty = true;
            curPrice = powerProperty.Cost;
            curPropertyLevel = powerProperty.Level;
            _propertyText.text = CNBData.CNBDataMananger.DoubleNumberFormat(powerProperty.Property);
            curPropertyMaxLevel = powerPropertyDatas.Count;
            RefreshUI();
        }

        public void InitSpecial()
        {
            int curPlaneId = Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId();

            var specialPropertyDatas = Singleton<PNBWingPlaneManager>.Instance.GetWingPlaneData(curPlaneId).SpecialProperty;
            var specialProperty = specialPropertyDatas[Singleton<PNBWingPlaneManager>.Instance.GetSpecialPropertyLevel(curPlaneId)];

            isPowerProperty = false;

            curPrice = specialProperty.Cost;
            curPropertyLevel = specialProperty.Level;
            _itemTitleText.text = specialProperty.Type.ToString();
            _propertyText.text = specialProperty.PropertyNum.ToString();
            curPropertyMaxLevel = specialPropertyDatas.Count;
            RefreshUI();
        }

        private void RefreshUI()
        {
            // For a table of 10 entries, levels below 10 show a price, while level 10 shows
            // Completed and disables the button.
            bool isMaxLvl = curPropertyLevel >= curPropertyMaxLevel;
            // The coloured style needs both enough coins and room to upgrade, so an affordable row
            // at max level stays gray.
            if (Singleton<CNBData.CNBDataMananger>.Instance.Coin >= curPrice && !isMaxLvl)
            {
                // Power rows use blue text and materials; special rows use the orange-brown set.
                SetPropertyColor(ColorUtil.HexToColor(isPowerProperty? "#0061a9" : "#8e2e00"));
                _itemTitleText.fontMaterial = Resources.Load<Material>(isPowerProperty? TITLE_FONT_MATERIAL_BLUE_PATH : TITLE_FONT_MATERIAL_ORANGE_PATH);
                _upgradeBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("MainView", isPowerProperty? "cnb_plane_power_bg" : "cnb_plane_speed_bg");
                _coinIcon.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "coins_main_icon");
            }
            else
            {
                SetPropertyColor(ColorUtil.HexToColor("#7e7e7e"));
                _itemTitleText.fontMaterial = Resources.Load<Material>(TITLE_FONT_MATERIAL_GRAY_PATH);
                _upgradeBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_plane_power_bg_disable");
                _coinIcon.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", "coins_main_icon_disable");
            }

            // Only the max level disables the button, so an unaffordable click still reaches
            // OnClickUpgrade and opens the store.
            _upgradeBtn.interactable = !isMaxLvl;
            _priceText.text = isMaxLvl ? "Completed" : CNBData.CNBDataMananger.NumberFormat(curPrice);

            if (isMaxLvl)
            {
                // A duration of 0 moves the price text to x 0 at once.
                _priceText.transform.DOLocalMoveX(0F, 0F);
                _coinIcon.gameObject.SetActive(false);
            }
            else
            {
                // Below max the coin icon shows again and the price text goes back to its place.
                _priceText.transform.DOLocalMoveX(priceTextX, 0F);
                _coinIcon.gameObject.SetActive(true);
            }
        }

        private static Action acp;
        private void OnClickUpgrade()
        {
            // The level is saved for the plane on the displayed side before the coins are taken,
            // and the Init call then reloads the row from the new level's entry.
            if (Singleton<CNBData.CNBDataMananger>.Instance.Coin >= curPrice)
            {
                if (isPowerProperty)
                {
                    Singleton<PNBWingPlaneManager>.Instance.SetPowerLevel(Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId(), curPropertyLevel + 1);
                    Singleton<CNBData.CNBDataMananger>.Instance.Coin -= curPrice;
                    InitPower();
                }
                else
                {
                    Singleton<PNBWingPlaneManager>.Instance.SetSpecialPropertyLevel(Singleton<PNBWingPlaneManager>.Instance.GetCurUpgradeWingPlaneId(), curPropertyLevel + 1);
                    Singleton<CNBData.CNBDataMananger>.Instance.Coin -= curPrice;
                    InitSpecial();
                }
                // PNBPlanesContainer responds by playing upgrade effects on both side slots.
                NotificationCenter.DefaultCenter.PostNotification(this, "OnUpgradeWingPlane");
            }
            else
            {
                // Without enough coins, the store opens inside the transition callback and moves
                // to its coin section.
                EvveRix.CNBTransitionMask.Instance.PlayOnce(delegate {
                    var coinStore = Singleton<CNBWindow.CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView").GetComponent<CNBDiamondStoreView>();
                    coinStore.MoveToCoinView();
                });
            }
        }

        /// <summary>
        /// Keeps the icon and the value text in the same colour.
        /// </summary>
        private void SetPropertyColor(Color color)
        {
            _propertyIcon.color = color;
            _propertyText.color = color;
        }
    }
}
