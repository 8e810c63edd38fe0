using System;
using GiftCore.Iap;
using UnityEngine.Purchasing;

namespace EvveRix
{
    /// <summary>
    /// Buys store items through the SDK's IapManager, using the catalogue given at start-up.
    /// </summary>
    public class CNBPurchaseManager : Singleton<CNBPurchaseManager>
    {
        private GiftIAPConfig _iapConfig;

        public void InitIapConfig(GiftIAPConfig config)
        {
            _iapConfig = config;
        }

        /// <summary>
        /// An item the catalogue does not list by sku fails without reaching the store.
        /// </summary>
        public void Purchase(GiftIAPInfo info, Action<PurchaseManager.eIapResult, Product, string> onResult)
        {
            if (_iapConfig == null || _iapConfig.iap_list == null || !_iapConfig.iap_list.Exists(item => item != null && item.sku == info.sku))
            {
                onResult?.Invoke(PurchaseManager.eIapResult.failed, null, "item not in catalogue: " + info.sku);
                return;
            }

            MonoSingleton<IapManager>.Instance.Purchase(info.product_id, onResult);
        }
    }
}
