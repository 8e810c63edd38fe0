// Stand-in for the maker's SDK remote config (GiftClient.GiftConfigCache and its root config type):
// serves the plain config held in stubs/GiftSDK/remote_config.json; no network.
using System;
using System.IO;
using LitJson;
using GiftCore.Iap;

namespace GiftClient
{
    public class GiftConfigCache : Singleton<GiftConfigCache>
    {
        /// <summary>
        /// Null until LoadRemoteConfig has read the config file.
        /// </summary>
        public GiftRemoteConfig RemoteConfig { get; set; }

        /// <summary>
        /// Where the served config is read from.
        /// </summary>
        public static string ConfigPath = Path.Combine(AppContext.BaseDirectory, "stubs", "GiftSDK", "remote_config.json");

        /// <summary>
        /// Reads the served config; returns false and leaves RemoteConfig null when the file is missing.
        /// </summary>
        public bool LoadRemoteConfig()
        {
            RemoteConfig = File.Exists(ConfigPath) ? JsonMapper.ToObject<GiftRemoteConfig>(File.ReadAllText(ConfigPath)) : null;
            return RemoteConfig != null;
        }
    }

    public class GiftRemoteConfig
    {
        public GiftMiscConfig misc_config;
        public GiftSwitcherConfig switchers_config;
        public GiftIAPConfig iap_config;
        public GiftUIParamsConfig ui_params_config;
        public GiftBonusConfig bonus_config;
    }

    public class GiftBonusConfig
    {
        public GiftLikeBonusConfig like_bonus;
    }

    public class GiftLikeBonusConfig
    {
        public bool enable;
        public GiftBonusRequirement effect_requirement;
        public int reward;
    }

    public class GiftBonusRequirement
    {
        public int level;
    }
}
