namespace FennoTro
{
    /// <summary>
    /// Windows CNBMainViewWindowQueue shows one after another on the home view.
    /// </summary>
    public enum WindowType
    {
        UpgradeGuide,
        OfflineBonus,
        DailyReward
    }
}
