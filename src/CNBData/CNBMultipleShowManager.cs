using UnityEngine;

namespace CNBData
{
    //倍数展示管理类，负者核心只做运算展示类，跟增益功能无关
    public class CNBMultipleShowManager : Singleton<CNBMultipleShowManager>
    {
        /// <summary>
        /// A remote value of 0, or no remote config or misc section, means no forced multiple; any
        /// other value replaces the real multiple in what the player sees.
        /// </summary>
        int ForceShowMultiple => GiftClient.GiftConfigCache.Instance.RemoteConfig?.misc_config?.force_show_reward_multiple ?? 0;
        
        public int GetMultipleShow(float originMultiple)
        {
            // The float multiple is truncated, so 2.5 shows as 2 when no forced value is set.
            return (int)(ForceShowMultiple == 0 ? originMultiple : ForceShowMultiple);
        }

        public int AdjustMultipleRewardShow(int originCoin, float originMultiple)
        {
            if (ForceShowMultiple == 0)
            {
                return originCoin;
            }

            // Rounds up so the shown amount times the forced multiple covers the real reward: 45
            // coins at 1.5x is 67, and with forced 10 that gives 7.
            originCoin = (int)(originCoin * originMultiple);
            int quotient = originCoin / ForceShowMultiple;
            int remainder = originCoin % ForceShowMultiple;
            return remainder == 0 ? quotient : quotient + 1;
        }
    }
}
