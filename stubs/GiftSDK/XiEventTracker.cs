// Stand-in for the maker's SDK behaviour analytics (XiEventSystem.XiEventTracker, XiEventModel and
// the Xi enums): each event is written as one JSON log line and kept in LoggedEvents.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace XiEventSystem
{
    [Serializable]
    public class XiEventModel
    {
        public string event_name;
    }

    public enum XiEventAdSDKInternalEventEnum
    {
        request,
        fill,
        fill_failed,
        impression,
        click,
    }

    public enum XiAdFormatNameEnum
    {
        interstitials,
    }

    /// <summary>
    /// Platform names the ads stand-in reports.
    /// </summary>
    public enum XiEventAdPlatformEnum
    {
        local,
    }

    public class XiEventTracker : Singleton<XiEventTracker>
    {
        public readonly List<string> LoggedEvents = new List<string>();

        public void TrackBehaviorEvent(XiEventModel model)
        {
            Write(JsonMapper.ToJson(model));
        }

        public void TrackAdSDKInternalEvent(XiEventAdSDKInternalEventEnum eventType, XiAdFormatNameEnum adFormat,
            XiEventAdPlatformEnum platform, string value1, string value2, string value3)
        {
            var fields = new Dictionary<string, string>
            {
                { "event_name", eventType.ToString() },
                { "ad_format", adFormat.ToString() },
                { "ad_platform", platform.ToString() },
                { "value1", value1 },
                { "value2", value2 },
                { "value3", value3 },
            };
            Write(JsonMapper.ToJson(fields));
        }

        private void Write(string json)
        {
            LoggedEvents.Add(json);
            Debug.Log("[XiEventTracker] " + json);
        }
    }
}
