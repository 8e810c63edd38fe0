namespace CNBGame
{
    /// <summary>
    /// Status of the round; CNBGameController starts at the first member.
    /// </summary>
    public enum CNBGameStatus
    {
        Idle,
        Gaming,
        Wait,
        GameOver,
        UpGrade,
        Guide
    }

    /// <summary>
    /// Tag of a CNBGameBaseObject. Prefabs store the number, so the order is fixed.
    /// </summary>
    public enum CNBGameObjectType
    {
        Border,
        Bullet,
        Collection,
        Brick,
        GunCarriage,
        WingPlaneBullet
    }

    public enum CNBBorderType
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>
    /// Kind of a falling pickup; CNBGameTool.AddItem turns each into the timed bonus of the same name.
    /// </summary>
    public enum GamePropType
    {
        FireSpeed,
        Coins,
        Power,
        ReduceBrickSpeed,
        ReducePlaneSpeed,
        AddBrickSpeed,
        AddBrickSize
    }
}
