/*
 * Routes interstitial ad callbacks from GiftInterstitialHelper to event trackers. Five handlers
 * convert the platform string with Enum.Parse and report request, fill, fill failure, impression
 * or click to XiEventTracker for the interstitials format. One handler forwards a named event to
 * EventLogger. InitEvent must run before callbacks that should be tracked arrive.
 */
using System;
using GiftInterstitialAds;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvveRix
{
	// 记录一些和视图无关联的埋点
	public class CNBEventHelper:Singleton<CNBEventHelper>
	{
		/// <summary>
		/// Plain assignment replaces any handler set on these members before.
		/// </summary>
		public void InitEvent() {
			GiftInterstitialHelper.Instance.InterstitialEventLogger = InterstitialEventLogger;
			GiftInterstitialHelper.Instance.InterstitialRequestXiLogger = InterstitialRequestXiLogger;
			GiftInterstitialHelper.Instance.InterstitialFillOKXiLogger = InterstitialFillOKXiLogger;
			GiftInterstitialHelper.Instance.InterstitialFillFailXiLogger = InterstitialFillFailXiLogger;
			GiftInterstitialHelper.Instance.InterstitialImpressionXiLogger = InterstitialImpressionXiLogger;
			GiftInterstitialHelper.Instance.InterstitialClickXiLogger = InterstitialClickXiLogger;
		}

		void InterstitialClickXiLogger(string platform, string placementkey, string placementid){
			// Enum.Parse throws ArgumentException for a platform string that names no
			// XiEventAdPlatformEnum member.
			Singleton<XiEventSystem.XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventSystem.XiEventAdSDKInternalEventEnum.click,XiEventSystem.XiAdFormatNameEnum.interstitials,(XiEventSystem.XiEventAdPlatformEnum)Enum.Parse(typeof(XiEventSystem.XiEventAdPlatformEnum),platform),placementkey,placementid,null);
		}

		void InterstitialImpressionXiLogger(string platform, string placementkey, string placementid){
			Singleton<XiEventSystem.XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventSystem.XiEventAdSDKInternalEventEnum.impression,XiEventSystem.XiAdFormatNameEnum.interstitials,(XiEventSystem.XiEventAdPlatformEnum)Enum.Parse(typeof(XiEventSystem.XiEventAdPlatformEnum),platform),placementkey,placementid,null);
		}

		void InterstitialFillFailXiLogger(string platform, string placementkey, string placementid, string errorcode, string errormsg){
			// Unlike the other handlers, this one passes placementid, errorcode and errormsg as
			// the last three arguments.
			Singleton<XiEventSystem.XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventSystem.XiEventAdSDKInternalEventEnum.fill_failed,XiEventSystem.XiAdFormatNameEnum.interstitials,(XiEventSystem.XiEventAdPlatformEnum)Enum.Parse(typeof(XiEventSystem.XiEventAdPlatformEnum),platform),placementid,errorcode,errormsg);
		}

		void InterstitialFillOKXiLogger(string platform, string placementkey, string placementid){
			Singleton<XiEventSystem.XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventSystem.XiEventAdSDKInternalEventEnum.fill,XiEventSystem.XiAdFormatNameEnum.interstitials,(XiEventSystem.XiEventAdPlatformEnum)Enum.Parse(typeof(XiEventSystem.XiEventAdPlatformEnum),platform),placementkey,placementid,null);
		}

		void InterstitialRequestXiLogger(string platform, string placementkey, string placementid){
			Singleton<XiEventSystem.XiEventTracker>.Instance.TrackAdSDKInternalEvent(XiEventSystem.XiEventAdSDKInternalEventEnum.request,XiEventSystem.XiAdFormatNameEnum.interstitials,(XiEventSystem.XiEventAdPlatformEnum)Enum.Parse(typeof(XiEventSystem.XiEventAdPlatformEnum),platform),placementkey,placementid,null);
		}

		/// <summary>
		/// Only eventname and the first key and value are passed on; key2 and value2 are not sent.
		/// </summary>
		void InterstitialEventLogger(string eventname, string key1, string value1, string key2, string value2){
			Singleton<EventLogger>.Instance.LogEvent(eventname,key1,value1);
		}
	}
}
