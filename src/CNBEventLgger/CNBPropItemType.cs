namespace CNBEventLgger
{
	/// <summary>
	/// Kind of item in a prop event.
	/// </summary>
	public enum CNBPropItemType
	{
		revive,
	}
}
