/*
 * Holds leaderboard state: the tournament config, the current event, the user's stored rank and
 * the last nearby list. InitRemoteConfig replaces the default config, whose nested objects are
 * default-constructed, and restores the saved nearby list. FetchOngoingGameEvent records the event
 * id, end time, user rank and top list. Both it and SetCurrentTime call AddCountDown, which starts
 * the event countdown only once both times are known. Scores are split into a unit part and a
 * number part on base 10,000,000 when sent, and rejoined the same way when read.
 */
using System.Collections.Generic;
using CNBData;
using GiftClient;
using GiftUnityNetwork;
using LitJson;

namespace PNBRank
{
    public class PNBRankManager: MonoSingleton<PNBRankManager>
    {
        public const string CNBCountryIcon = "cnb_country_icon_";
        public const string CNBDefaultCountryIcon = "cnb_country_icon_default";
        
        private const string UNITY_CNB_CURRENT_USER_RANK = "UNITY_CNB_CURRENT_USER_RANK";
        private const string UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST = "UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST";
        private const string UNITY_CNB_HAS_SHOW_RANK_GUIDE = "UNITY_CNB_HAS_SHOW_RANK_GUIDE";
        
        public string CurEventId;
        public double curRankScore;
        public bool HasShowGuide
        {
            get => Singleton<CNBPrefsHelper>.Instance.GetValue<bool>(UNITY_CNB_HAS_SHOW_RANK_GUIDE, false);
            set => Singleton<CNBPrefsHelper>.Instance.SaveValue(UNITY_CNB_HAS_SHOW_RANK_GUIDE, value);
        }
        /// <summary>
        /// Setting the rank persists it and then raises OnUserRankChange, even when the value is
        /// unchanged.
        /// </summary>
        public int CurUserRank
        {
            get => Singleton<CNBPrefsHelper>.Instance.GetValue(UNITY_CNB_CURRENT_USER_RANK, 0);
            set
            {
                Singleton<CNBPrefsHelper>.Instance.SaveValue(UNITY_CNB_CURRENT_USER_RANK, value);
                OnUserRankChange?.Invoke();
            }
        }
        public CountDownUtil CountDownUtil;
        
        public System.Action OnUserRankChange;

        public List<LeaderBoardTopListInfo> CurLoopEventTopList = new List<LeaderBoardTopListInfo>();
        /// <summary>
        /// -1 means not yet known; AddCountDown needs both values to be non-negative.
        /// </summary>
        private long _curTime = -1;
        private long _curEventEndTime = -1;
        private long _rankSettlementTime;
        
        public List<LeaderBoardTopListInfo> ResultLeaderBoardNearbyList = new List<LeaderBoardTopListInfo>();

        /// <summary>
        /// Default used until InitRemoteConfig finds a remote tournament_config; its nested objects
        /// are created here so CanShowRank and CanShowLoopRank have objects to read.
        /// </summary>
        private GiftMiscConfig.TournamentConfig _tournamentConfig = new GiftMiscConfig.TournamentConfig()
        {
            effect_requirement = new GiftMiscConfig.TournamentConfig.EffectRequirementRankConfig(),
            permanent_config = new GiftMiscConfig.TournamentConfig.PermanentConfig()
        };
        
        public void InitRemoteConfig()
        {
            if (Singleton<GiftConfigCache>.Instance.RemoteConfig?.misc_config?.tournament_config != null)
            {
                _tournamentConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig.misc_config.tournament_config;
            }

            // An empty stored string means no list was saved, so the in-memory list is kept.
            if (Singleton<CNBPrefsHelper>.Instance.GetValue<string>(UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST, string.Empty) != string.Empty)
            {
                ResultLeaderBoardNearbyList = JsonMapper.ToObject<List<LeaderBoardTopListInfo>>(
                    Singleton<CNBPrefsHelper>.Instance.GetValue<string>(UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST, string.Empty));
            }
        }

        public void SaveResultLeaderBoardNearbyList()
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue(UNITY_CNB_LAST_RESULT_LEADER_BOARD_NEARBY_LIST,
                JsonMapper.ToJson(ResultLeaderBoardNearbyList));
        }

        public bool CanShowLoopRank()
        {
            return _tournamentConfig.permanent_config.is_loop_rank;
        }

        private bool CanShowRank()
        {
            return _tournamentConfig.permanent_config.enable
                   && _tournamentConfig.effect_requirement.level <= MonoSingleton<CNBGameData>.Instance.GameLevel;
        }

        private void AddCountDown()
        {
            // The null check makes this run once: while a countdown component exists, later calls
            // do nothing.
            if (CountDownUtil == null && _curTime >= 0 &&_curEventEndTime >= 0)
            {
                CountDownUtil = gameObject.AddComponent<CountDownUtil>();
                CountDownUtil.StartCountDown(_curEventEndTime - _curTime);
                // When the event ends, the next event is fetched and the countdown restarts with
                // that event's full length, (deadline minus start) / 1000; for example, a deadline
                // 86,400,000 ms after the start gives 86400. A null event returns without
                // restarting or posting.
                CountDownUtil.OnCountDownFinish += () =>
                {
                    FetchOngoingGameEvent(success =>
                    {
                        if (success == null) return;
                        CountDownUtil.StartCountDown((success.deadline_timestamp - success.start_timestamp) / 1000);
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnRankCountDownFinish");
                    });
                };
            }
        }
        
        public void SetCurrentTime(long time)
        {
            _curTime = time;
            AddCountDown();
        }

        public void RefreshCountDown(long time)
        {
            if (CountDownUtil != null)
            {
                _curTime = time;
                // Remaining time is clamped at 0, so a current time past the end gives 0 rather
                // than a negative value; nothing updates until AddCountDown has created the
                // countdown.
                CountDownUtil.SetRemainTime(_curEventEndTime - _curTime < 0 ? 0 : _curEventEndTime - _curTime);
            }
        }

        public void FetchOngoingGameEvent(System.Action<SSGameCompaignModel> onSuccess)
        {
            Singleton<SSGameCompaignManager>.Instance.FetchGameCompaignInfo(null, success =>
            {
                if (success == null)
                {
                    onSuccess?.Invoke(null);
                    return;
                }
                CurEventId = success.event_id;

                // The deadline arrives in milliseconds and is stored in seconds, divided by 1000.
                _curEventEndTime = success.deadline_timestamp / 1000;
                CurUserRank = success.leaderBoardOutput.user_rank;
                CurLoopEventTopList.Clear();
                CurLoopEventTopList.AddRange(success.leaderBoardOutput.top_list);
                AddCountDown();
                onSuccess?.Invoke(success);
            }, fail =>
            {
                // A failed fetch retries after 5 seconds, so an offline device does not flood the
                // server.
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(5f, () => FetchOngoingGameEvent(onSuccess)));
            });
        }
        
        // 请求排行榜信息
        public void FetchLeaderBoardInfo(RequestSuccess<LeaderBoardAPIOutput> onSuccess, RequestFail onFail)
        {
            // When ranking is not allowed, neither callback is called.
            if (!CanShowRank())
            {
                return;
            }

            // Loop rank uses the event id stored by FetchOngoingGameEvent; otherwise the fixed
            // permanent event id from config is used.
            FetchOneLeaderBoardInfo(CanShowLoopRank() ? CurEventId : _tournamentConfig.permanent_config.event_id, onSuccess, onFail);
        }

        private void FetchOneLeaderBoardInfo(string eventID, RequestSuccess<LeaderBoardAPIOutput> onSuccess, RequestFail onFail)
        {
            Client.FetchLeaderBoardInfo(eventID, (success) =>
            {
                // With exactly six nearby entries, the last one is removed; other counts pass
                // unchanged.
                if (success.nearby_list.Count == 6)
                {
                    success.nearby_list.RemoveAt(5);
                }

                // A rank below 1 zeroes the score. Otherwise the score comes from the nearby entry
                // with the user's rank; for example, unit part 2 and number part 500 give
                // 20,000,500. If no entry matches, curRankScore keeps its old value.
                if (success.user_rank < 1)
                {
                    curRankScore = 0;
                }
                else
                {
                    foreach (var leaderBoard in success.nearby_list)
                    {
                        if (leaderBoard.rank == success.user_rank)
                        {
                            curRankScore = (int)(System.Convert.ToInt32(leaderBoard.score_unit_part) * 10000000d +
                                                System.Convert.ToInt32(leaderBoard.score_number_part));
                        }
                    }
                }
                
                onSuccess(success);
            }, onFail);
        }

        /// 上传分数
        public void UpdateUserScore(double score, RequestSuccess<EventUpdateScoreAPIOutput> onSuccess, RequestFail onFail)
        {
            if (!CanShowRank())
            {
                return;
            }
            
            // For score 25,000,123, the unit part is 2 and the number part is 5,000,123. With loop
            // rank on, the score goes to the current event and also to the permanent event, so the
            // callbacks can run twice.
            curRankScore = score;
            var scoreUnitPart = (int)(score / 10000000f);
            var scoreNumberPart = score % 10000000f;
            if (CanShowLoopRank())
            {
                Client.UpdateUserScoreInGameEvent(CurEventId, scoreNumberPart.ToString(), scoreUnitPart.ToString(), onSuccess, onFail);
            }
            
            Client.UpdateUserScoreInGameEvent(_tournamentConfig.permanent_config.event_id, scoreNumberPart.ToString(), scoreUnitPart.ToString(), onSuccess, onFail);
        }
        
        // 记录最好成绩
        private void SearchCurUserBestScore(LeaderBoardAPIOutput success)
        {
            // Only when ranked: the user's matching nearby entry raises the stored best score if
            // it is higher.
            if (success.user_rank != -1)
            {
                foreach (var leaderBoard in success.nearby_list)
                {
                    var score = (int)(System.Convert.ToInt32(leaderBoard.score_unit_part) * 10000000d +
                                      System.Convert.ToInt32(leaderBoard.score_number_part));
                    if (leaderBoard.rank == success.user_rank && score > MonoSingleton<CNBGameData>.Instance.BestScore)
                    {
                        MonoSingleton<CNBGameData>.Instance.BestScore = score;
                    }
                }
            }
        }

        public string RankNumberFormat(int score_num, int score_unit)
        {
            // Scores above 9 get thousands separators; for example, unit 1 and number 2345 give
            // 10,002,345. The format "0,0" would pad a single digit to two, which is why values
            // below 10 use plain ToString.
            var totalScore = score_unit * 10000000d + score_num;
            if (totalScore > 9)
            {
                return string.Format("{0:0,0}", totalScore);
            }
            return totalScore.ToString();
        }

        private void SaveValue<T>(string key, T value)
        {
            Singleton<CNBPrefsHelper>.Instance.SaveValue(key, value);
        }

        private T GetValue<T>(string key, T defaultValue)
        {
            return Singleton<CNBPrefsHelper>.Instance.GetValue(key, defaultValue);
        }
    }
}
