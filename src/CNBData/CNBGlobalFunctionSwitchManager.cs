// 全局单开关

using GiftClient;

namespace CNBData
{
    /// <summary>
    /// Holds feature flags for reward multipliers, ad-free options and display modes. Every setter
    /// is private, so values change only inside Init.
    /// </summary>
    public class CNBGlobalFunctionSwitchManager : Singleton<CNBGlobalFunctionSwitchManager>
    {
        public bool OfflineMultipleRewardSwitch { get; private set; }
        
        public bool GameOverMultipleRewardSwitch { get; private set; }
        
        public bool LevelUpMultipleRewardSwitch { get; private set; }

        public bool DailyGiftUnlimitedSwitcher { get; private set; }
        
        public bool ShowVideoIconSwitcher { get; private set; }
        
        public bool OfflineNoAdsSwitcher { get; private set; }
        
        public bool BonusNoAdsSwitcher { get;private set ; }
        
        public bool SpinNoAdsSwitcher { get; private set; }
        
        public bool UpgradeNoAdsSwitcher { get; private set; }
        
        public bool ReliveNoAdsSwitcher { get; private set; }
        
        public bool SubscribeVipTextDesSwitcher { get; private set; }
        
        public bool ReviewModeOnSwitcher { get; private set; }
        
        /// <summary>
        /// Each call first restores the built-in defaults and then applies remote overrides. A
        /// second call therefore drops earlier overrides whose entries are now absent. Before
        /// GiftConfigCache has a remote config, only the defaults apply.
        /// </summary>
        public void Init()
        {
            // Game-over and level-up multiple rewards and the VIP text description start on; every
            // other flag starts off.
            OfflineMultipleRewardSwitch = false;

            GameOverMultipleRewardSwitch = true;

            LevelUpMultipleRewardSwitch=true;

            DailyGiftUnlimitedSwitcher=false;

            ShowVideoIconSwitcher=false;

            OfflineNoAdsSwitcher=false;

            BonusNoAdsSwitcher=false;

            SpinNoAdsSwitcher=false;

            UpgradeNoAdsSwitcher=false;

            ReliveNoAdsSwitcher=false;

            SubscribeVipTextDesSwitcher=true;

            ReviewModeOnSwitcher = false;

            var config = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            // With no remote config or no switchers_config, the defaults above stay.
            if (config!=null&&config.switchers_config!=null)
            {
                var configSwitchers_config = config.switchers_config;
                // Each switcher is applied on its own: a missing entry keeps its default, while a
                // present one copies its enable value, which can also turn a default-on flag off.
                if (configSwitchers_config.offline_multiple_reward_switcher!=null)
                {
                    OfflineMultipleRewardSwitch = configSwitchers_config.offline_multiple_reward_switcher.enable;
                }
                
                if (configSwitchers_config.levelup_multiple_reward_switcher!=null)
                {
                    LevelUpMultipleRewardSwitch = configSwitchers_config.levelup_multiple_reward_switcher.enable;
                }
                
                if (configSwitchers_config.gameover_multiple_reward_switcher!=null)
                {
                    GameOverMultipleRewardSwitch = configSwitchers_config.gameover_multiple_reward_switcher.enable;
                }

                // These checks read config.switchers_config directly instead of the local
                // variable; both refer to the same switchers_config.
                if (config.switchers_config.show_video_icon_switcher!=null)
                {
                    ShowVideoIconSwitcher = config.switchers_config.show_video_icon_switcher.enable;
                }
                
                if (config.switchers_config.offline_no_ads_switcher!=null)
                {
                    OfflineNoAdsSwitcher = config.switchers_config.offline_no_ads_switcher.enable;
                }
                
                if (config.switchers_config.bonus_no_ads_switcher!=null)
                {
                    BonusNoAdsSwitcher = config.switchers_config.bonus_no_ads_switcher.enable;
                }
                
                if (config.switchers_config.spin_no_ads_switcher!=null)
                {
                    SpinNoAdsSwitcher = config.switchers_config.spin_no_ads_switcher.enable;
                }
                
                if (config.switchers_config.upgrade_no_ads_switcher!=null)
                {
                    UpgradeNoAdsSwitcher = config.switchers_config.upgrade_no_ads_switcher.enable;
                }
                
                if (config.switchers_config.relive_no_ads_switcher!=null)
                {
                    ReliveNoAdsSwitcher = config.switchers_config.relive_no_ads_switcher.enable;
                }

                if (configSwitchers_config.daily_gift_unlimited_switcher!=null)
                {
                    DailyGiftUnlimitedSwitcher = configSwitchers_config.daily_gift_unlimited_switcher.enable;
                }
                
                if (configSwitchers_config.subscribe_vip_text_description_switcher != null)
                {
                    SubscribeVipTextDesSwitcher = configSwitchers_config.subscribe_vip_text_description_switcher.enable;
                }

                if (configSwitchers_config.review_mode_on_switcher!=null)
                {
                    ReviewModeOnSwitcher = configSwitchers_config.review_mode_on_switcher.enable;
                }
            }
        }
    }
}
