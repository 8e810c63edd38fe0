// Stand-in for the maker's SDK ads (GiftVideoAds.GiftVideoAdsHelper, GiftInterstitialAds.GiftInterstitialHelper):
// the rewarded video is ready (a test may set Ready off) and a shown video completes as watched; a shown interstitial
// reports request, fill and impression to the assigned loggers and then closes.
using System;

namespace GiftVideoAds
{
    public class GiftVideoAdsHelper : Singleton<GiftVideoAdsHelper>
    {
        /// <summary>
        /// Whether a video is loaded; it is, unless a test sets it off to play a fill failure.
        /// </summary>
        public bool Ready = true;

        public bool IsVideoReady()
        {
            return Ready;
        }

        /// <summary>
        /// Calls onFinished with true (watched to the end) once the video closes.
        /// </summary>
        public void ShowVideo(string placement, Action<bool> onFinished)
        {
            onFinished?.Invoke(true);
        }
    }
}

namespace GiftInterstitialAds
{
    public class GiftInterstitialHelper : Singleton<GiftInterstitialHelper>
    {
        /// <summary>
        /// The platform name the stand-in reports; a member of XiEventSystem.XiEventAdPlatformEnum.
        /// </summary>
        public const string Platform = "local";

        // eventname, key1, value1, key2, value2
        public Action<string, string, string, string, string> InterstitialEventLogger;

        // platform, placementkey, placementid
        public Action<string, string, string> InterstitialRequestXiLogger;
        public Action<string, string, string> InterstitialFillOKXiLogger;
        public Action<string, string, string> InterstitialImpressionXiLogger;
        public Action<string, string, string> InterstitialClickXiLogger;

        // platform, placementkey, placementid, errorcode, errormsg
        public Action<string, string, string, string, string> InterstitialFillFailXiLogger;

        public void ShowInterstitial(string placement, Action onClosed)
        {
            string placementId = Platform + "_" + placement;
            InterstitialRequestXiLogger?.Invoke(Platform, placement, placementId);
            InterstitialFillOKXiLogger?.Invoke(Platform, placement, placementId);
            InterstitialImpressionXiLogger?.Invoke(Platform, placement, placementId);
            InterstitialEventLogger?.Invoke("interstitial", "placement", placement, "action", "show");
            onClosed?.Invoke();
        }
    }
}
