// Stand-in for the maker's SDK billing (GiftCore.Iap: IapManager, PurchaseManager, GiftIAPConfig,
// GiftIAPInfo). No store is reached: a purchase answers unpaid unless a test grants the next one.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace GiftCore.Iap
{
    public class GiftIAPConfig
    {
        public List<GiftIAPInfo> iap_list;
    }

    public class GiftIAPInfo
    {
        public string sku;
        public string product_id;
        public double price;
        public int reward_count;
        public int free_reward;
        public string bonus_description;
        public string bonus_description_num;
        public string tag;
        public bool local_data;
    }

    public class IapManager : MonoSingleton<IapManager>
    {
        private GiftIAPConfig _config;

        public void InitIap(GiftIAPConfig config, object listener)
        {
            _config = config;
        }

        /// <summary>
        /// Fails for a product the catalogue given to InitIap does not hold.
        /// </summary>
        public void Purchase(string productId, Action<PurchaseManager.eIapResult, Product, string> onResult)
        {
            if (_config == null || _config.iap_list == null || !_config.iap_list.Exists(info => info != null && info.product_id == productId))
            {
                onResult?.Invoke(PurchaseManager.eIapResult.failed, null, "unknown product " + productId);
                return;
            }
            PurchaseManager.eIapResult result = PurchaseManager.Pay();
            onResult?.Invoke(result, result == PurchaseManager.eIapResult.ok ? new Product() : null,
                result == PurchaseManager.eIapResult.ok ? null : "payment not made");
        }
    }

    public static class PurchaseManager
    {
        public enum eIapResult
        {
            ok,
            cancel,
            failed,
            unpaid,
        }

        /// <summary>
        /// Off by default. A test sets it to let the next purchase succeed; it turns off again after
        /// that purchase.
        /// </summary>
        public static bool TestGrantNextPurchase;

        internal static eIapResult Pay()
        {
            if (TestGrantNextPurchase)
            {
                TestGrantNextPurchase = false;
                return eIapResult.ok;
            }
            return eIapResult.unpaid;
        }
    }
}
