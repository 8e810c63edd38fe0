// Stand-in for the maker's SDK signed-in user (GiftClient.GiftUserInfoCache): a local user whose id
// is kept in PlayerPrefs, with no custom group.
using System;
using UnityEngine;

namespace GiftClient
{
    public class GiftUserInfoCache : Singleton<GiftUserInfoCache>
    {
        public const string UserIdKey = "GIFT_USER_ID";

        private GiftUserInfo _currentUser;

        /// <summary>
        /// The id is made on first use and kept in PlayerPrefs; a changed stored id gives a new user.
        /// </summary>
        public GiftUserInfo CurrentUser
        {
            get
            {
                string userId = PlayerPrefs.GetString(UserIdKey, string.Empty);
                if (userId.Length == 0)
                {
                    userId = "user_" + Guid.NewGuid().ToString("N").Substring(0, 12);
                    PlayerPrefs.SetString(UserIdKey, userId);
                }

                if (_currentUser == null || _currentUser.user_id != userId)
                {
                    _currentUser = new GiftUserInfo { user_id = userId };
                }
                return _currentUser;
            }
        }
    }

    public class GiftUserInfo
    {
        public string user_id;
        public string custom_group;
    }
}
