using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EvveRix;
using CNBWindow;
using DG.Tweening;
using GiftClient;
using GiftCore.Iap;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CNBData
{
    public class CNBIapStoreManager : Singleton<CNBIapStoreManager>
    {
        const string UNITY_CNB_STORE_UI_PARAM_INDEX = "UNTIY_CNB_STORE_UI_PARAM_INDEX";

        public enum StoreType
        {
            Diamond,
            Coin,
        }

        public int StoreUIParamIndex
        {
            get { return Singleton<CNBPrefsHelper>.Instance.GetValue<int>(UNITY_CNB_STORE_UI_PARAM_INDEX, 0); }
            set { Singleton<CNBPrefsHelper>.Instance.SaveValue<int>(UNITY_CNB_STORE_UI_PARAM_INDEX, value); }
        }

        public void InitIAP()
        {
            var config = GiftIapConfig();
            Singleton<CNBPurchaseManager>.Instance.InitIapConfig(config);
            MonoSingleton<IapManager>.Instance.InitIap(config, null);
        }

        public List<GiftIAPInfo> GetStoreData(StoreType storeType)
        {
            return InitIapConfig(storeType);
        }

        public List<GiftStoreIapUIParams> GetStoreItemOrder(StoreType storeType)
        {
            if (StoreUIParamIndex == 0 && CNBDataMananger.Instance.GameDay > 3)
            {
                StoreUIParamIndex = 1;
            }

            return CreateStoreUIParam(GiftUIParams(), storeType)[StoreUIParamIndex];
        }

        public void SetNextStoreUIParam(double price)
        {
            if (StoreUIParamIndex == 4)
                return;

            if (StoreUIParamIndex == 0 || StoreUIParamIndex == 1)
            {
                if (price <= 9.99)
                {
                    StoreUIParamIndex = 2;
                }
                else if (price > 9.99 && price < 39.99)
                {
                    StoreUIParamIndex = 3;
                }
                else if (price >= 39.99)
                {
                    StoreUIParamIndex = 4;
                }
            }
            else
            {
                if (price >= float.Parse(GetStoreItemOrder(StoreType.Diamond)[3].sku.Split('_')[3], CultureInfo.InvariantCulture))
                {
                    StoreUIParamIndex += 1;
                }
            }
        }

        #region Private

        List<GiftIAPInfo> InitIapConfig(StoreType storeType)
        {
            return CreateStoreItem(GiftIapConfig(), storeType);
        }

        GiftIAPConfig GiftIapConfig()
        {
            var remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            GiftIAPConfig iapConfig = null;
            if (remoteConfig != null && remoteConfig.iap_config != null && remoteConfig.iap_config.iap_list != null)
            {
                iapConfig = remoteConfig.iap_config;
            }
            else
            {
                iapConfig = CreateLocalIapConfig();
            }

            return iapConfig;
        }

        GiftUIParamsConfig GiftUIParams()
        {
            var remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;

            if (remoteConfig != null && remoteConfig.iap_config != null && remoteConfig.iap_config.iap_list != null && remoteConfig.ui_params_config != null)
            {
                return remoteConfig.ui_params_config;
            }

            return CreateLocalIapUIParams();
        }


        List<GiftIAPInfo> CreateStoreItem(GiftIAPConfig iapConfig, StoreType storeType)
        {
            List<GiftIAPInfo> list = new List<GiftIAPInfo>();
            if (iapConfig != null && iapConfig.iap_list.Count > 0)
            {
                foreach (var info in iapConfig.iap_list)
                {
                    if (info == null) continue;
                    switch (storeType)
                    {
                        case StoreType.Coin:
                            if (info.sku.Contains("coins"))
                            {
                                list.Add(info);
                            }

                            break;
                        case StoreType.Diamond:
                            if (info.sku.Contains("diamonds"))
                            {
                                list.Add(info);
                            }

                            break;
                        default:
                            break;
                    }
                }
            }

            return list;
        }

        List<List<GiftStoreIapUIParams>> CreateStoreUIParam(GiftUIParamsConfig storeUIParams, StoreType storeType)
        {
            switch (storeType)
            {
                case StoreType.Coin:
                    return storeUIParams.store_iap_list_coin;
                case StoreType.Diamond:
                    return storeUIParams.store_iap_list_diamond;
                default:
                    return null;
            }
        }

        GiftIAPConfig CreateLocalIapConfig()
        {
            string platform = "Android";
#if UNITY_EDITOR || UNITY_IOS
            platform = "IOS";
#endif
            TextAsset file = Resources.Load("Data/" + platform + "/local_iap_config") as TextAsset;
            if (file != null)
            {
                GiftIAPConfig config = JsonMapper.ToObject<GiftIAPConfig>(file.text);
                config.iap_list.ForEach((GiftIAPInfo info) =>
                {
                    info.local_data = true;
                });
                return config;
            }

            return null;
        }

        GiftUIParamsConfig CreateLocalIapUIParams()
        {
            string platform = "Android";
#if UNITY_EDITOR || UNITY_IOS
            platform = "IOS";
#endif
            TextAsset file = Resources.Load("Data/" + platform + "/local_iap_ui_param") as TextAsset;
            if (file != null)
            {
                return JsonMapper.ToObject<GiftUIParamsConfig>(file.text);
            }

            return null;
        }

        #endregion


        public GiftIAPInfo GetIapInfoBySku(string skuParam)
        {
            var iapConfig = GiftIapConfig();
            if (iapConfig != null && iapConfig.iap_list != null)
            {
                List<GiftIAPInfo> iap_list = iapConfig.iap_list;
                foreach (GiftIAPInfo info in iap_list)
                {
                    if (info.sku == skuParam)
                    {
                        return info;
                    }
                }
            }

            return null;
        }
    }
}
