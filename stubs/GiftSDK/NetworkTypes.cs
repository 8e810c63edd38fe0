// Stand-in for the maker's SDK network types (GiftUnityNetwork): request callbacks and the
// leaderboard outputs returned by GiftClient.Client.
using System.Collections.Generic;

namespace GiftUnityNetwork
{
    public delegate void RequestSuccess<T>(T result);

    public delegate void RequestFail(RequestError error);

    public class RequestError
    {
        public int code;
        public string message;
    }

    public class LeaderBoardAPIOutput
    {
        public int user_rank;
        public List<LeaderBoardTopListInfo> top_list;
        public List<LeaderBoardTopListInfo> nearby_list;
    }

    public class LeaderBoardTopListInfo
    {
        public int rank;
        public string score_number_part;
        public string score_unit_part;
        public string country_code;
        public string user_name;
        public string user_id;
        public int vip_user;
    }

    public class EventUpdateScoreAPIOutput
    {
    }

    public class UpdateCurrentUserAPIOutput
    {
    }
}
