// Stand-in for the maker's SDK server API (GiftClient.Client): user data and an in-memory
// leaderboard per event id that ranks the posted scores; no network.
using System.Collections.Generic;
using System.Globalization;
using CNBData;
using GiftUnityNetwork;

namespace GiftClient
{
    public static class Client
    {
        /// <summary>
        /// Code reported when the server holds no data for the user.
        /// </summary>
        public const int NoUserDataCode = 601;

        private const int TopListSize = 100;

        /// <summary>
        /// The last data accepted by UploadUserData.
        /// </summary>
        public static object UploadedUserData;

        // Board entries per event id, in the order users first posted.
        private static readonly Dictionary<string, List<LeaderBoardTopListInfo>> Boards = new Dictionary<string, List<LeaderBoardTopListInfo>>();
        private static readonly Dictionary<string, string> UserNames = new Dictionary<string, string>();

        /// <summary>
        /// Clears the boards, names and uploaded data.
        /// </summary>
        public static void ResetServer()
        {
            Boards.Clear();
            UserNames.Clear();
            UploadedUserData = null;
        }

        /// <summary>
        /// Nothing bought is ever stored, so this always reports no data.
        /// </summary>
        public static void GetUserData(RequestSuccess<LoadUserNoAdPurchaseDataConfig> onSuccess, RequestFail onFail, bool forceRefresh)
        {
            onFail?.Invoke(new RequestError { code = NoUserDataCode, message = "no user data" });
        }

        public static void UploadUserData<T>(T data, RequestSuccess<T> onSuccess, RequestFail onFail)
        {
            UploadedUserData = data;
            onSuccess?.Invoke(data);
        }

        /// <summary>
        /// Keeps the user's best score on the event's board.
        /// </summary>
        public static void UpdateUserScoreInGameEvent(string eventId, string scoreNumberPart, string scoreUnitPart,
            RequestSuccess<EventUpdateScoreAPIOutput> onSuccess, RequestFail onFail)
        {
            string userId = GiftUserInfoCache.Instance.CurrentUser.user_id;
            List<LeaderBoardTopListInfo> board;
            if (!Boards.TryGetValue(eventId ?? string.Empty, out board))
            {
                board = new List<LeaderBoardTopListInfo>();
                Boards[eventId ?? string.Empty] = board;
            }

            LeaderBoardTopListInfo entry = board.Find(e => e.user_id == userId);
            if (entry == null)
            {
                board.Add(new LeaderBoardTopListInfo { user_id = userId, score_number_part = scoreNumberPart, score_unit_part = scoreUnitPart });
            }
            else if (TotalScore(scoreNumberPart, scoreUnitPart) > TotalScore(entry.score_number_part, entry.score_unit_part))
            {
                entry.score_number_part = scoreNumberPart;
                entry.score_unit_part = scoreUnitPart;
            }
            onSuccess?.Invoke(new EventUpdateScoreAPIOutput());
        }

        public static void FetchLeaderBoardInfo(string eventId, RequestSuccess<LeaderBoardAPIOutput> onSuccess, RequestFail onFail)
        {
            onSuccess?.Invoke(BuildLeaderBoard(eventId));
        }

        public static void UpdateCurrentUserInfo(string userName, object extraInfo, RequestSuccess<UpdateCurrentUserAPIOutput> onSuccess, RequestFail onFail)
        {
            UserNames[GiftUserInfoCache.Instance.CurrentUser.user_id] = userName;
            onSuccess?.Invoke(new UpdateCurrentUserAPIOutput());
        }

        /// <summary>
        /// Ranks the board by full score (unit part * 10,000,000 + number part), earlier posters
        /// first on ties. The nearby list runs from two places above the user to three below; a
        /// user with no score has rank -1 and no nearby list.
        /// </summary>
        internal static LeaderBoardAPIOutput BuildLeaderBoard(string eventId)
        {
            List<LeaderBoardTopListInfo> board;
            Boards.TryGetValue(eventId ?? string.Empty, out board);
            var ranked = new List<LeaderBoardTopListInfo>(board ?? new List<LeaderBoardTopListInfo>());
            ranked.Sort((a, b) =>
            {
                int byScore = TotalScore(b.score_number_part, b.score_unit_part).CompareTo(TotalScore(a.score_number_part, a.score_unit_part));
                return byScore != 0 ? byScore : board.IndexOf(a).CompareTo(board.IndexOf(b));
            });

            string userId = GiftUserInfoCache.Instance.CurrentUser.user_id;
            var output = new LeaderBoardAPIOutput { user_rank = -1, top_list = new List<LeaderBoardTopListInfo>(), nearby_list = new List<LeaderBoardTopListInfo>() };
            int userIndex = ranked.FindIndex(e => e.user_id == userId);
            for (int i = 0; i < ranked.Count; i++)
            {
                LeaderBoardTopListInfo info = CopyEntry(ranked[i], i + 1);
                if (i < TopListSize)
                {
                    output.top_list.Add(info);
                }
                if (userIndex >= 0 && i >= userIndex - 2 && i <= userIndex + 3)
                {
                    output.nearby_list.Add(info);
                }
            }
            if (userIndex >= 0)
            {
                output.user_rank = userIndex + 1;
            }
            return output;
        }

        private static LeaderBoardTopListInfo CopyEntry(LeaderBoardTopListInfo entry, int rank)
        {
            string userName;
            UserNames.TryGetValue(entry.user_id, out userName);
            return new LeaderBoardTopListInfo
            {
                rank = rank,
                score_number_part = entry.score_number_part,
                score_unit_part = entry.score_unit_part,
                user_id = entry.user_id,
                user_name = userName
            };
        }

        private static double TotalScore(string numberPart, string unitPart)
        {
            return double.Parse(unitPart, CultureInfo.InvariantCulture) * 10000000d + double.Parse(numberPart, CultureInfo.InvariantCulture);
        }
    }
}
