/*
 * Displays the leaderboard in a recycling list with a pinned row for the user. Start requests the
 * board through PNBRankManager, showing a loading widget until either callback fires, then fills
 * the list from the top list and caches the nearby list. When loop rank and its countdown exist,
 * the view follows the countdown in its text and listens for OnRankCountDownFinish to reload the
 * top list the manager has already refetched; OnDestroy removes both hooks. Each frame, the pinned
 * row is shown while the user's own row sits below it on screen.
 */
using System;
using CNBData;
using GiftClient;
using GiftUnityNetwork;
using SuperScrollView;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PNBRank
{
    public class PNBRankView : MonoBehaviour
    {
        [SerializeField] private LoopListView2 _loopListView;
        [SerializeField] private PNBRankViewItem _curUserRankItem;
        [SerializeField] private Text _countDownText;
        public ScrollRect parentScroll;
        
        /// <summary>
        /// Rows shown by the list; indexes past its end render hidden items.
        /// </summary>
        private List<LeaderBoardTopListInfo> _topList = new List<LeaderBoardTopListInfo>();
        
        private void Start()
        {
            CreatItem();

            if (MonoSingleton<PNBRankManager>.Instance.CanShowLoopRank() &&
                MonoSingleton<PNBRankManager>.Instance.CountDownUtil != null)
            {
                SetCountDownUI(MonoSingleton<PNBRankManager>.Instance.CountDownUtil.GetRemainTime());
                MonoSingleton<PNBRankManager>.Instance.CountDownUtil.OnCountDown += SetCountDownUI;
                NotificationCenter.DefaultCenter.AddObserver(this, "OnRankCountDownFinish");
            }

        }

        private void OnDestroy()
        {
            // Mirrors the subscription made in Start.
            if (MonoSingleton<PNBRankManager>.Instance.CanShowLoopRank() &&
                MonoSingleton<PNBRankManager>.Instance.CountDownUtil != null)
            {
                MonoSingleton<PNBRankManager>.Instance.CountDownUtil.OnCountDown -= SetCountDownUI;
                NotificationCenter.DefaultCenter.RemoveObserver(this, "OnRankCountDownFinish");
            }
        }

        private void CreatItem()
        {
            var loading = Instantiate(AssetUtils.GetView("Animation/FennoTroLoadingWidget"), transform);
            MonoSingleton<PNBRankManager>.Instance.FetchLeaderBoardInfo(success =>
            {
                Destroy(loading);
                MonoSingleton<PNBRankManager>.Instance.CurUserRank = success.user_rank;
                // An empty nearby list leaves the previously cached list, and its saved copy,
                // unchanged.
                if (success.nearby_list.Count > 0)
                {
                    MonoSingleton<PNBRankManager>.Instance.ResultLeaderBoardNearbyList.Clear();
                    MonoSingleton<PNBRankManager>.Instance.ResultLeaderBoardNearbyList.AddRange(success.nearby_list);
                    MonoSingleton<PNBRankManager>.Instance.SaveResultLeaderBoardNearbyList();
                }
                
                _topList.AddRange(success.top_list);
                // When the user ranks below the top list, one extra row is added; for a top list
                // of 50 and rank 120, the list holds 51 rows and index 50 renders as a hidden
                // item.
                if (success.user_rank > _topList.Count)
                {
                    _loopListView.InitListView(_topList.Count + 1, OnGetItemByIndex);
                }
                else
                {
                    _loopListView.InitListView(_topList.Count, OnGetItemByIndex);
                }

                // From rank 8 down, the pinned row is filled from the matching nearby entry and
                // shown; Update then toggles it by the real row's position whenever that row is
                // visible.
                if (success.user_rank >= 8)
                {
                    foreach (var rank in success.nearby_list)
                    {
                        if (success.user_rank == rank.rank)
                        {
                            _curUserRankItem.gameObject.SetActive(true);
                            _curUserRankItem.RefreshUI(rank);
                        }
                    }
                }
            }, fail =>
            {
                Destroy(loading);
            });
        }

        private void OnRankCountDownFinish()
        {
            // The manager's list was replaced by the fetch that precedes the OnRankCountDownFinish
            // notification, so it is copied fresh here.
            _topList.Clear();
            _topList.AddRange(MonoSingleton<PNBRankManager>.Instance.CurLoopEventTopList);
            // The count follows the new list, with the extra slot when the user ranks below it.
            _loopListView.SetListItemCount(MonoSingleton<PNBRankManager>.Instance.CurUserRank > _topList.Count ? _topList.Count + 1 : _topList.Count, false);
            _loopListView.RefreshAllShownItem();
        }

        private void SetCountDownUI(long remainTime)
        {
            // Seconds past a whole day are split into hours, minutes and seconds; for example,
            // 3725 s gives "1h 2m".
            var timeSpan = TimeSpan.FromSeconds(remainTime);
            // The two largest non-zero units are shown, e.g. 90061 s gives "1d 1h". Under a
            // minute, only the seconds are shown, e.g. "45s".
            if (timeSpan.Days > 0)
            {
                _countDownText.text = string.Format("{0}d {1}h", timeSpan.Days, timeSpan.Hours);
            } else if (timeSpan.Hours > 0)
            {
                _countDownText.text = string.Format("{0}h {1}m", timeSpan.Hours, timeSpan.Minutes);
            } else if (timeSpan.Minutes > 0)
            {
                _countDownText.text = string.Format("{0}m {1}s", timeSpan.Minutes, timeSpan.Seconds);
            } else
            {
                _countDownText.text = string.Format("{0}s", timeSpan.Seconds);
            }
        }

        private void Update()
        {
            // Rows start at index 0 and ranks at 1, so the user's row is at rank - 1.
            var item = _loopListView.GetShownItemByItemIndex(MonoSingleton<PNBRankManager>.Instance.CurUserRank - 1);
            if (item != null)
            {
                // A row that is not currently shown returns null, which leaves the pinned row as
                // it was.
                _curUserRankItem.gameObject.SetActive(item.transform.position.y < _curUserRankItem.transform.position.y);
            }
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
        {
            // Negative indexes return null, so no item is created.
            if (index < 0)
            {
                return null;
            }
            
            LoopListViewItem2 item = listView.NewListViewItem("RankViewItem");
            var itemScript = item.GetComponent<PNBRankViewItem>();
            // Indexes beyond the top list, such as the extra user slot, get a hidden item.
            if (_topList.Count > index)
            {
                itemScript.RefreshUI(_topList[index]);    
            }
            else
            {
                itemScript.HideItem();
            }
            return item;
        }
    }
}
