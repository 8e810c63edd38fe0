using System;
using GiftCore.Iap;
using UnityEngine.Purchasing;

namespace EvveRix
{
    /// <summary>
    /// Buys store items through the SDK's IapManager.
    /// </summary>
    public class CNBPurchaseManager : Singleton<CNBPurchaseManager>
    {
        /// <summary>
        /// The catalogue reaches the SDK through IapManager.InitIap, so nothing is kept here.
        /// </summary>
        public void InitIapConfig(GiftIAPConfig config)
        {
        }

        public void Purchase(GiftIAPInfo info, Action<PurchaseManager.eIapResult, Product, string> onResult)
        {
            MonoSingleton<IapManager>.Instance.Purchase(info.product_id, onResult);
        }
    }
}
