namespace CNBEventLgger
{
	/// <summary>
	/// Game type written before the level number in tracked events, e.g. "normal_12".
	/// </summary>
	public enum CNBGameType
	{
		normal,
	}
}
