/// <summary>
/// The game modes; CNBGameController and CNBGameSetUp hold the current one.
/// </summary>
public static class CNBGameModeConfig
{
    public enum CNBGameModeType
    {
        Plane,
        Cannon,
        Popodino
    }
}
