using System;
using CNBData;
using GiftInterstitialAds;
using GiftVideoAds;

namespace EvveRix
{
    /// <summary>
    /// Shows the SDK's rewarded videos and interstitials. IsAdShowing is set when an ad starts and
    /// is cleared by the app-resume handler (CNBOfflineDataManager).
    /// </summary>
    public class CNBADShowManager : Singleton<CNBADShowManager>
    {
        public bool IsAdShowing { get; set; }

        public bool IsVideoReady()
        {
            return GiftVideoAdsHelper.Instance.IsVideoReady();
        }

        /// <summary>
        /// onResult gets (reward, hasShowVideo): reward when the video was watched to the end,
        /// hasShowVideo when one was shown at all.
        /// </summary>
        public void ShowVideo(string placement, Action<bool, bool> onResult)
        {
            if (!IsVideoReady())
            {
                onResult?.Invoke(false, false);
                return;
            }

            IsAdShowing = true;
            GiftVideoAdsHelper.Instance.ShowVideo(placement, watched => onResult?.Invoke(watched, true));
        }

        public void CheckResultAd(Action onDone)
        {
            ShowInterstitial("ResultAd", onDone);
        }

        public void CheckUpgradeAd(Action onDone)
        {
            ShowInterstitial("UpgradeAd", onDone);
        }

        /// <summary>
        /// A user who bought ad removal goes straight on; otherwise onDone runs once the
        /// interstitial closes.
        /// </summary>
        private void ShowInterstitial(string placement, Action onDone)
        {
            if (Singleton<CNBDataMananger>.Instance.isNoAds)
            {
                onDone?.Invoke();
                return;
            }

            IsAdShowing = true;
            GiftInterstitialHelper.Instance.ShowInterstitial(placement, onDone);
        }
    }
}
