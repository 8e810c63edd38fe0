/*
 * Picks the player's resource group from the cached user profile and prefixes file paths with it.
 */
using System.Collections.Concurrent;
using CNBData;
using GiftClient;
using UnityEngine;
using Object = System.Object;

namespace CNBGame
{
    public class CNBDivideGroupManager : Singleton<CNBDivideGroupManager>
    {

        public string CurGroup
        {
            get
            {
                // A null group falls back to group_1, so file a.png resolves to group_1/a.png.
                return Singleton<GiftUserInfoCache>.Instance.CurrentUser.custom_group ?? "group_1";
            }
        }

        public string AdjustResourcePath(string fileName)
        {
            return CurGroup+"/"+fileName;
        }
        

    }
}
