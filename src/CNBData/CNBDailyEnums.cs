namespace CNBData
{
    /// <summary>
    /// Daily task kinds; the names are the "Type" column of the daily tasks table.
    /// </summary>
    public enum DailyTasksType
    {
        Score,
        BlastBalls,
        CompleteLevels,
        PlayTimes,
        SpinTimes,
        Box,
    }

    public enum DailyTasksStatus
    {
        Ongoing,
        Complete,
        Received,
    }

    /// <summary>
    /// Daily reward kinds; the names are the "Type" column of the daily reward table.
    /// </summary>
    public enum DailyRewardType
    {
        Coin,
        Diamond,
        Box,
    }
}
