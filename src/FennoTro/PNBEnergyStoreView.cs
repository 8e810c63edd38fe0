/*
 * A window that sells energy (Vitality) for diamonds in two bundles of 30 and 100. Prices start
 * from built-in defaults and are replaced in Awake by the remote config block if one exists. Start
 * then writes the final prices to the labels. A purchase with enough diamonds deducts the price,
 * adds the energy and closes the window. With too few diamonds, a transition mask plays and the
 * diamond store view opens instead. The destroy hook asks the top window layer to close this view
 * by name.
 */
using System.Collections;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using EvveRix;
using CNBWindow;

namespace FennoTro
{
    public class PNBEnergyStoreView : CNBWindowBase
    {
        [SerializeField] private Button _bakcBtn;
        [SerializeField] private Button _buySmallBtn;
        [SerializeField] private Button _buyBigBtn;
        [SerializeField] private Text _smallBtnPrice;
        [SerializeField] private Text _bigBtnPrice;

        private const int _smallEnergy = 30;
        private const int _bigEnergy = 100;
        /// <summary>
        /// Defaults used when the remote config has no energy store block.
        /// </summary>
        private GiftMiscConfig.EnergyStoreConfig config = new GiftMiscConfig.EnergyStoreConfig { small_energy_price = 20, big_energy_price = 40 };

        private void Awake()
        {
            OnAwake();
            // Any null link in the chain keeps the defaults, so the prices are never null.
            if (Singleton<GiftConfigCache>.Instance.RemoteConfig?.misc_config?.energy_store_config != null)
            {
                config = Singleton<GiftConfigCache>.Instance.RemoteConfig.misc_config.energy_store_config;
            }
        }

        private void Start()
        {
            OnStart();
            AddBtnListener();
            // This runs after Awake has chosen the config, so the labels show the remote prices
            // when they exist.
            RefreshText();
        }

        private void AddBtnListener()
        {
            _bakcBtn.onClick.AddListener(Close);
            _buySmallBtn.onClick.AddListener(() =>
            {
                // The check uses >=, so an exact balance is enough: 20 diamonds buys the small
                // bundle at price 20 and leaves 0. Energy is added with no upper cap here.
                if (Singleton<CNBDataMananger>.Instance.Diamond >= config.small_energy_price)
                {
                    Singleton<CNBDataMananger>.Instance.Diamond -= config.small_energy_price;
                    Singleton<CNBDataMananger>.Instance.Vitality += _smallEnergy;
                    Close();
                }
                else
                {
                    GoToDiamondStore();
                }
            });
            _buyBigBtn.onClick.AddListener(() =>
            {
                if (Singleton<CNBDataMananger>.Instance.Diamond >= config.big_energy_price)
                {
                    Singleton<CNBDataMananger>.Instance.Diamond -= config.big_energy_price;
                    Singleton<CNBDataMananger>.Instance.Vitality += _bigEnergy;
                    Close();
                }
                else
                {
                    GoToDiamondStore();
                }
            });
        }

        private void RefreshText()
        {
            _smallBtnPrice.text = config.small_energy_price.ToString();
            _bigBtnPrice.text = config.big_energy_price.ToString();
        }

        /// <summary>
        /// The diamond store view is only opened inside the mask callback, so it appears under the
        /// transition. This window stays open.
        /// </summary>
        private void GoToDiamondStore()
        {
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView");
            });
        }

        /// <summary>
        /// Posts two notifications in order: OnMainTabHide with "show" set to true, then
        /// ChangeMainTab with page index 4.
        /// </summary>
        private void MoveToIapInMap()
        {
            var showTable = new Hashtable { { "show", true } };
            NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", showTable);
            var pageTable = new Hashtable { { "pageIndex", 4 } };
            NotificationCenter.DefaultCenter.PostNotification(this, "ChangeMainTab", pageTable);
        }

        protected override void DestroyAction()
        {
            Singleton<CNBTopWindow>.Instance.CloseView("PNBEnergyStoreView");
        }
    }
}
