/*
 * Flat, serializable record of one behaviour event, with every field held as a string.
 * CNBXiCustionTrackHelper fills it, and the event name comes from the XiEventModel base.
 */
using System;

namespace XiEventSystem
{
    [Serializable]
    public class XiBehaviorEventModel : XiEventModel
    {
        public String level;

        public String fire_speed_level;
        
        public String fire_power_level;
        
        public String coins_level;
        
        public String offline_level;
        
        public String user_coins;
        
        public String user_diamonds;

        public String in_game_coins;
        
        public String in_game_diamonds;
        
        public String after_game_coins;
        
        public String after_game_diamonds;
        
        public String item_name;
        
        public String item_type;
        
        /// <summary>
        /// Written from either the gain collection or the prop item, depending on the event.
        /// </summary>
        public String progress;

    }
}
