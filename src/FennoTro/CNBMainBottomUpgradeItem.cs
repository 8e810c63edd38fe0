/*
 * Drives one upgrade entry in the main screen's bottom bar for a single upgrade type: fire speed,
 * fire power, coins or offline earnings. CreatItem must run first. It calls Init to look up child
 * objects by name and wire the button, records the type and its maximum level, loads the type's
 * colours and sprites, and then refreshes. RefreshItemAllUI re-reads the current value, price and
 * level, chooses an enabled or disabled look from the coin balance or the free-upgrade flag, and
 * switches between the video view and the coin view. Clicks go out through OnClickUpgrade with the
 * type and the price cached at the last refresh.
 */
using System;
using System.Collections.Generic;
using CNBData;
using UnityEngine;
using UnityEngine.UI;
using CNBGame;

namespace FennoTro
{
    public class CNBMainBottomUpgradeItem : MonoBehaviour
    {
        /// <summary>
        /// Child objects keyed by the names used in Init; the dictionary lookups throw if a
        /// required name is missing.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;

        private Image upgradeBg;
        private Image typeIcon;
        private Image coinIcon;
        private Text curPropertyValue;
        private Text coinCost;
        private Text title;
        private Button upgradeBtn;

        private GameObject coinView;
        private GameObject videoView;

        private Transform itemContainer;

        /// <summary>
        /// RefreshValue caches the price and level, and CreatItem caches the maximum level. The
        /// click handler sends curPrice as it was at the last refresh.
        /// </summary>
        private int curPrice = 0;
        private int curPropertyLevel = 0;
        private int curPropertyMaxLevel = 0;


        private CNBUpgradeManager.GameUpgradeType curType;            

        /// <summary>
        /// Hex text colour for each upgrade type. LoadAsset indexes this table with curType, so a
        /// type without an entry throws there.
        /// </summary>
        private Dictionary<CNBUpgradeManager.GameUpgradeType, string> TextUIColor =
            new Dictionary<CNBUpgradeManager.GameUpgradeType, string> ()
            {
                {CNBUpgradeManager.GameUpgradeType.fire_speed, "#8e2e00"},
                {CNBUpgradeManager.GameUpgradeType.fire_power, "#0061a9"},
                {CNBUpgradeManager.GameUpgradeType.coins, "#691cab"},
                {CNBUpgradeManager.GameUpgradeType.offline_earnings, "#9e2626"}
            };

        /// <summary>
        /// Called with the item's type and cached price when the upgrade button is clicked; while
        /// it is null, clicks do nothing.
        /// </summary>
        public Action<CNBUpgradeManager.GameUpgradeType, int> OnClickUpgrade;

        private Color CanUpgradeColor;
        private Color CanUpgradeCostColor;
        private Color DisableStatusColor;
        private Color DisableCostColor;
        private Color DisableTypeIconColor;

        private Sprite CanUpgradeSpr;
        private Sprite DisableSpr;

        private Sprite CanUpgradeCoinSpr;
        private Sprite DisableCoinSpr;

        /// <summary>
        /// The flash effect instance exists only in free-upgrade mode; its prefab is loaded in
        /// Init.
        /// </summary>
        private GameObject BtnFlashAnimation;
        private GameObject BtnFlashAnimationPre;

        /// <summary>
        /// Caches child components by name, loads the flash prefab and forwards button clicks to
        /// OnClickUpgrade.
        /// </summary>
        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            upgradeBg = _allObjects["UpgradeBg"].GetComponent<Image>();
            upgradeBtn = _allObjects["UpgradeBg"].GetComponent<Button>();
            typeIcon = _allObjects["TypeIcon"].GetComponent<Image>();
            curPropertyValue = _allObjects["CurPropertyValue"].GetComponent<Text>();
            coinCost = _allObjects["CoinCost"].GetComponent<Text>();
            coinIcon = _allObjects["CoinIcon"].GetComponent<Image>();
            title = _allObjects["Title"].GetComponent<Text>();

            coinView = _allObjects["CoinView"];
            videoView = _allObjects["VideoView"];

            itemContainer = _allObjects["ItemContainer"].transform;
            BtnFlashAnimationPre = AssetUtils.GetView("Animation/BtnFlashNoScaleAnimation", null, true);

            upgradeBtn.onClick.AddListener(() =>
            {
                if (OnClickUpgrade != null)
                {
                    OnClickUpgrade(curType, curPrice);
                }
            });
        }

        public void CreatItem(CNBUpgradeManager.GameUpgradeType type, bool isFreeUpgrade)
        {
            Init();
            // The icon sprite name is built from the enum name, so fire_speed loads
            // cnb_bottom_icon_fire_speed.
            typeIcon.sprite = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_icon_" + type.ToString());
            curType = type;
            // The maximum level comes from the upgrade manager for each type; a type not listed
            // here keeps the previous value, which is 0 at first.
            switch (curType)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    curPropertyMaxLevel = CNBUpgradeManager.Instance.GetSpeedMaxLevel();
                    break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    curPropertyMaxLevel = CNBUpgradeManager.Instance.GetPowerMaxLevel();
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    curPropertyMaxLevel = CNBUpgradeManager.Instance.GetEarnCoinMaxLevel();
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    curPropertyMaxLevel = CNBUpgradeManager.Instance.GetOfflineMaxLevel();
                    break;
            }

            // LoadAsset must come before the refresh, because the refresh applies the colours and
            // sprites that LoadAsset sets.
            LoadAsset();
            RefreshItemAllUI(isFreeUpgrade);
        }

        /// <summary>
        /// Order matters here: RefreshValue sets curPrice and curPropertyLevel, and both the colour
        /// choice and the max-level check read them. At max level, for example level 10 with a
        /// maximum of 10, the disabled look replaces whatever ChangeUpgradePropertyStatu chose. The
        /// coin view is then shown without the flash, the button is disabled and the cost text is
        /// replaced.
        /// </summary>
        public void RefreshItemAllUI(bool isFreeUpgrade)
        {
            RefreshValue();
            ChangeUpgradePropertyStatu(isFreeUpgrade);
            bool isMaxLevel = curPropertyLevel >= curPropertyMaxLevel;
            if (isMaxLevel)
            {
                SetItemColor(DisableSpr, DisableCoinSpr, DisableStatusColor, DisableCostColor, Color.white, false);
                ChangeVideoOrCoinStatu(false);
                upgradeBtn.interactable = false;
                
                if(isMaxLevel)
                {
                    //当到达最大消费的时候
                    coinCost.text = "Completed";
                    //改变coinCost，使COMPLETED位置发生相关改变
                    RectTransform coinCostRect = coinCost.rectTransform;
                    // Moving both horizontal anchors to the centre with a 200-wide box puts the
                    // label alone in the middle of its parent, while the coin icon beside it is
                    // hidden.
                    coinCostRect.anchorMin = new Vector2(0.5f, coinCostRect.anchorMin.y);
                    coinCostRect.anchorMax = new Vector2(0.5f, coinCostRect.anchorMax.y);
                    coinCostRect.sizeDelta = new Vector2(200, coinCostRect.sizeDelta.y);
                    coinIcon.gameObject.SetActive(false);   
                }

                return;
            }

            upgradeBtn.interactable = true;
            // Below max level the button is always clickable. isFreeUpgrade picks whether a video
            // or a coin cost is shown, while the colours only signal whether the upgrade is
            // affordable.
            ChangeVideoOrCoinStatu(isFreeUpgrade);
        }


        private void LoadAsset()
        {
            // The type's colour, converted from the table's hex string, is used for the icon and
            // value text when the item can be upgraded.
            CanUpgradeColor = TextUIColor[curType].HexToColor();
            CanUpgradeCostColor = Color.white;
            typeIcon.color = CanUpgradeColor;

            DisableStatusColor = "#7c7c7c".HexToColor();
            DisableCostColor = "#aeaeae".HexToColor();
            DisableTypeIconColor = "#7e7e7e".HexToColor();

            // Button sprites are named by type, for example cnb_bottom_btn_coins and
            // cnb_bottom_btn_coins_disable.
            CanUpgradeSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_btn_" + curType);
            DisableSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "cnb_bottom_btn_" + curType + "_disable");
            CanUpgradeCoinSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "coins_main_icon");
            DisableCoinSpr = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", "coins_main_icon_disable");
        }

        private void RefreshValue()
        {
            switch (curType)
            {
                case CNBUpgradeManager.GameUpgradeType.fire_speed:
                    // Each case supplies the display value, title, cost and the level stored in
                    // game data. Fire speed gets a " BPS" suffix, and fire power is formatted
                    // through DoubleNumberFormat.
                    RefreshValueFunction(CNBUpgradeManager.Instance.CurSpeedProperty() + " BPS", "FIRE SPEED",
                        CNBUpgradeManager.Instance.CurSpeedCost(),
                        CNBGameData.Instance.CurSpeedLevel);
                    break;
                case CNBUpgradeManager.GameUpgradeType.fire_power:
                    RefreshValueFunction(CNBDataMananger.DoubleNumberFormat(CNBUpgradeManager.Instance.CurPowerProperty(), true), "FIRE POWER",
                        CNBUpgradeManager.Instance.CurPowerCost(),
                        CNBGameData.Instance.CurPowerLevel);
                    break;
                case CNBUpgradeManager.GameUpgradeType.coins:
                    RefreshValueFunction(CNBUpgradeManager.Instance.CurCoinProperty().ToString(), "COINS",
                        CNBUpgradeManager.Instance.CurCoinCost(),
                        CNBGameData.Instance.CurCoinLevel);
                    break;
                case CNBUpgradeManager.GameUpgradeType.offline_earnings:
                    RefreshValueFunction(CNBUpgradeManager.Instance.CurOfflineProperty().ToString(), "OFFLINE",
                        CNBUpgradeManager.Instance.CurOfflineCost(),
                        CNBGameData.Instance.CurOfflineLevel);
                    break;
            }

            // The cost text is set after the switch because it formats the curPrice that the
            // switch has just stored.
            coinCost.text = CNBDataMananger.NumberFormat(curPrice, false);
        }

        private void RefreshValueFunction(string curPropertyValueStr, string titleStr, int curPriceCount,
            int propertyLevel)
        {
            curPropertyValue.text = curPropertyValueStr;
            title.text = titleStr;
            curPrice = curPriceCount;
            curPropertyLevel = propertyLevel;
        }

        private void ChangeVideoOrCoinStatu(bool isFreeUpgrade)
        {
            videoView.SetActive(isFreeUpgrade);
            coinView.SetActive(!isFreeUpgrade);

            // While free, the flash is created at most once under the item container; it is
            // destroyed when the item leaves free mode.
            if (isFreeUpgrade && BtnFlashAnimation == null)
            {
                BtnFlashAnimation = Instantiate(BtnFlashAnimationPre, itemContainer);
            }
            else if (!isFreeUpgrade && BtnFlashAnimation != null)
            {
                Destroy(BtnFlashAnimation);
            }
        }

        private void ChangeUpgradePropertyStatu(bool isFreeUpgrade)
        {
            // The upgradable look shows when the coin balance covers the price or the upgrade is
            // free. For example, 500 coins against a price of 600 shows the disabled look unless
            // the upgrade is free.
            if (CNBDataMananger.Instance.Coin >= curPrice || isFreeUpgrade)
            {
                SetItemColor(CanUpgradeSpr, CanUpgradeCoinSpr, CanUpgradeColor, CanUpgradeCostColor, Color.white, true);
            }
            else
            {
                SetItemColor(DisableSpr, DisableCoinSpr, DisableStatusColor, DisableCostColor, DisableTypeIconColor,
                    false);
            }
        }

        /// <summary>
        /// Sets the background and coin sprites, gives the type icon and the value text one shared
        /// colour, and gives the cost text its own colour.
        /// </summary>
        private void SetItemColor(Sprite upgradeBgImg, Sprite coinImg, Color valueColor, Color costColor,
            Color typeIconColor, bool upgradeBtnStatu)
        {
            upgradeBg.sprite = upgradeBgImg;
            coinIcon.sprite = coinImg;
            typeIcon.color = valueColor;
            curPropertyValue.color = valueColor;
            coinCost.color = costColor;
        }
    }
}
