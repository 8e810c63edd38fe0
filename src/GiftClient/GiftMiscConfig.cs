/*
 * Groups the misc settings into nested section classes with public fields (diamond costs, free
 * upgrade item offers, energy store prices and the tournament), next to two plain values: a reward
 * multiple and a feedback address.
 */
namespace GiftClient
{
    /// <summary>
    /// Plain data holder for the remote misc config; field names are the JSON keys, and each
    /// section stays null when its key is missing.
    /// </summary>
    public class GiftMiscConfig
    {
        public DiamondCostConfig diamond_cost_config;

        /// <summary>
        /// 0 means no forced multiple.
        /// </summary>
        public int force_show_reward_multiple;

        public FreeUpgradeFunctionItemConfig free_upgrade_function_item_config;

        public EnergyStoreConfig energy_store_config;

        public TournamentConfig tournament_config;

        public string feedback_email;

        public class DiamondCostConfig
        {
            public int offline_cost;

            public int continue_game_cost;
        }

        /// <summary>
        /// Both entries are FreeUpgradeItemConfig, so each one has its own effect_requirement,
        /// appear_config and appear_weight.
        /// </summary>
        public class FreeUpgradeFunctionItemConfig
        {
            public FreeUpgradeItemConfig nature;

            public FreeUpgradeItemConfig after_upgrade_use_coins_several_times;
        }

        public class FreeUpgradeItemConfig
        {
            public EffectRequirementConfig effect_requirement;

            public AppearConfig appear_config;

            public AppearWeightConfig appear_weight;
        }

        public class EffectRequirementConfig
        {
            public int level;

            public int cur_day_play_games;
        }

        public class AppearConfig
        {
            public int max_times;

            /// <summary>
            /// The key is camelCase here, unlike the snake_case keys around it. It is a float, so
            /// it can hold a fraction of a minute.
            /// </summary>
            public float intervalMinutes;
        }

        public class AppearWeightConfig
        {
            public float fire_spped;

            public float fire_power;

            public float coins;

            public float offline_earnings;
        }

        public class EnergyStoreConfig
        {
            public int small_energy_price;

            public int big_energy_price;
        }

        public class TournamentConfig
        {
            public EffectRequirementRankConfig effect_requirement;

            public PermanentConfig permanent_config;

            /// <summary>
            /// Keeps only level, unlike EffectRequirementConfig, which also has cur_day_play_games.
            /// </summary>
            public class EffectRequirementRankConfig
            {
                public int level;
            }

            public class PermanentConfig
            {
                public bool enable;

                public bool is_loop_rank;

                public string event_id;
            }
        }
    }
}
