/*
 * Tracks play days from a first-entry timestamp stored in PlayerPrefs. The first call only saves
 * the current UTC seconds. Later calls compute a 24-hour day number from it, and reset the daily
 * play count, free-upgrade counts and the nature last type when that number rises. They also
 * compute a calendar install day, which drives the per-day and total enter counts in
 * CNBDataMananger.
 */
using System;
using UnityEngine;

public static class CNBUpdateDataHelper
{
    private const string KEY_FIRST_ENTER_TIME = "first_enter_time";

    public static void UpdateGameDay()
    {
        long lastEnterGameTimestamp = TimeUtils.GetCurrentUTSeconds ();
        if (PlayerPrefs.HasKey (KEY_FIRST_ENTER_TIME)) {
            string timeStamp = PlayerPrefs.GetString (KEY_FIRST_ENTER_TIME,string.Empty);
            // long.Parse throws if the stored string is not a number.
            long firstEnterTime = long.Parse (timeStamp);
            long time = lastEnterGameTimestamp-firstEnterTime;
            // When the clock reads at or before the first entry, the day logic is skipped, but the
            // install-day counting below still runs.
            if(time > 0)
            {
                int local_day = Singleton<CNBData.CNBDataMananger>.Instance.GameDay;
                // Counts whole 24-hour blocks, not calendar days. Example: 90000 seconds gives
                // 90000 / 86400 = 1, so day 2.
                int day = (int)(time/(60*60*24))+1;
                // Resets only when the day grows. The coin-trigger last type is not cleared here.
                if(day > local_day)
                {
                    Singleton<CNBData.CNBDataMananger> .Instance.CurDayPlayGames = 0;
                    Singleton<CNBData.CNBDataMananger>.Instance.SetCurDayFreeUpgradeTimes (CNBData.CNBUpgradeManager.UpgradeConsumeType.nature.ToString(),0);
                    Singleton<CNBData.CNBDataMananger>.Instance.SetCurDayFreeUpgradeTimes (CNBData.CNBUpgradeManager.UpgradeConsumeType.after_upgrade_use_coins_several_times.ToString(),0);
                    Singleton<CNBData.CNBDataMananger>.Instance.SetFreeUpgradeAppearLastType (CNBData.CNBUpgradeManager.UpgradeConsumeType.nature.ToString(),string.Empty);
                }
                // Written even when unchanged or smaller, so GameDay always follows the computed
                // value.
                Singleton<CNBData.CNBDataMananger> .Instance.GameDay = day;

                // Logs on every call made while the day is 2, not just once.
                if (Singleton<CNBData.CNBDataMananger>.Instance.GameDay == 2) {
                    Singleton<EventLogger>.Instance.LogEvent ("second_player_info", "level", MonoSingleton<CNBData.CNBGameData>.Instance.GameLevel.ToString());
                }
            }
                

            DateTime installDateTime = TimeUtils.ConvertUTCSecondToDateTime (System.Convert.ToInt64(timeStamp));
            DateTime lastEnterDateTime = TimeUtils.ConvertUTCSecondToDateTime (lastEnterGameTimestamp);

            int localInstallDay = Singleton<CNBData.CNBDataMananger>.Instance.ReallyInstallDay;
            // Counts calendar days between the two dates, counted from 1. For example, installing
            // on 31 December and entering on 2 January gives 2 + 1 = 3, leap years included.
            int installDay = (lastEnterDateTime.Date - installDateTime.Date).Days+1;
            // The first call on a new calendar day sets the count to 1, and later calls that day
            // add 1.
            if (installDay > localInstallDay)
            {
                Singleton<CNBData.CNBDataMananger>.Instance.ReallyInstallDay = installDay;
                Singleton<CNBData.CNBDataMananger>.Instance.CurReallyDayEnterGameTimes = 1;
            }
            else
            {
                Singleton<CNBData.CNBDataMananger>.Instance.CurReallyDayEnterGameTimes+=1;
            }
            Singleton<CNBData.CNBDataMananger>.Instance.EnterGameTimes +=1;

        } else {
            
            // On this first call no day or enter counters change; they start counting on the next
            // call.
            PlayerPrefs.SetString (KEY_FIRST_ENTER_TIME, lastEnterGameTimestamp.ToString ());
            PlayerPrefs.Save ();
        }
    }

}
