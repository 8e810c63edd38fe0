namespace FennoTro
{
    /// <summary>
    /// How a day cell of the daily reward strip looks: claimed, today's, or still to come.
    /// </summary>
    public enum DailyRewardStatus
    {
        HasGot,
        CurReward,
        willGet,
    }
}
