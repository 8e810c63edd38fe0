// Stand-in for the maker's SDK campaign service (GiftClient.SSGameCompaignManager): a running weekly
// campaign whose event id comes from the remote config, with the in-memory board's output.
using System;
using GiftUnityNetwork;

namespace GiftClient
{
    public class SSGameCompaignManager : Singleton<SSGameCompaignManager>
    {
        private const long WeekMilliseconds = 7L * 24 * 60 * 60 * 1000;

        /// <summary>
        /// Gives null when the config names no tournament event.
        /// </summary>
        public void FetchGameCompaignInfo(object request, Action<SSGameCompaignModel> onSuccess, RequestFail onFail)
        {
            var remoteConfig = GiftConfigCache.Instance.RemoteConfig;
            if (remoteConfig == null || remoteConfig.misc_config == null || remoteConfig.misc_config.tournament_config == null
                || remoteConfig.misc_config.tournament_config.permanent_config == null)
            {
                onSuccess?.Invoke(null);
                return;
            }

            string eventId = remoteConfig.misc_config.tournament_config.permanent_config.event_id;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            long start = now - now % WeekMilliseconds;
            onSuccess?.Invoke(new SSGameCompaignModel
            {
                event_id = eventId,
                start_timestamp = start,
                deadline_timestamp = start + WeekMilliseconds,
                leaderBoardOutput = Client.BuildLeaderBoard(eventId)
            });
        }
    }

    public class SSGameCompaignModel
    {
        public string event_id;
        public long start_timestamp;
        public long deadline_timestamp;
        public LeaderBoardAPIOutput leaderBoardOutput;
    }
}
