/*
 * Gathers the event names the game reports, as string constants grouped by comments into game, UI,
 * dialog and feature events. Callers refer to the constant names, and the string values are what
 * end up in the logged data. Renaming a constant is only a code change, while changing a value
 * changes what the logs record.
 */
namespace CNBData
{
    /// <summary>
    /// Being const, each value is copied into the code that uses it at compile time, so a changed
    /// value only takes effect in callers that are rebuilt.
    /// </summary>
    public class EventLoggerId
    {
        // game events
        public const string PlayGame = "play_game";
        public const string VideoRevive = "video_revive";
        public const string VideoDoubleOffline = "video_double_offline";
        public const string VideoDoubleCoins = "video_double_coins";

        // ui events
        public const string MainScene = "main_scene";
        public const string BackgroundPage = "background_page";
        public const string CannonPage = "cannon_page";
        public const string UpgradeFireSpeed = "upgrade_fire_speed";
        public const string UpgradeFirePower = "upgrade_fire_power";
        public const string UpgradeCoins = "upgrade_coins";
        public const string UpgradeOffline = "upgrade_offline"; 
        public const string BallBlast = "ball_blast";

        // dialog events
        public const string DialogOfflineEarnings = "dialog_offline_earnings";
        public const string DialogExtraLife = "dialog_extra_life";
        public const string DialogAfterDeath = "dialog_after_death";
        public const string DialogRateUs = "dialog_rate_us";
        public const string DialogLevelUp = "dialog_level_up";
        public const string VideoNotReady = "video_not_ready";
        public const string GuideSwipeToShoot = "swipe_to_shoot";
        public const string GuideSwipeToSurvive = "swipe_to_survive_";
        public const string GuideUpgradeFireSpeed = "upgrade_fire_speed";
        
        // luckyspin
        public const string RewardLuckySpin = "reward_luckyspin";
        public const string LuckySpin = "luckyspin";
        
        //freeupgrade
        public const string FreeUpgrade = "free_upgrade";
        
        //ability level up
        public const string AbilityLevelUp  = "ability_level_up";
        
        // second player info
        public const string SecondPlayerInfo = "second_player_info";
        
        // play game details
        public const string PlayGameDetails = "play_game_details"; 
        
        public const string OfflineDialogDuration = "offline_dialog_duration";
        
        public const string Purchase = "purchase";
        
        public const string DiamondShop = "diamond_shop";
        public const string CoinShop = "coin_shop";

        public const string ShopNew = "shop_new";
        
        public const string VipShop = "vip_shop";
        
        public const string DailyQuest = "daily_quest";
        
        public const string DailyGift = "daily_gift";
        
        /// <summary>
        /// The member name and its string differ; the logged key is the short value, not the name.
        /// </summary>
        public const string UserScore = "score";
    }
}
