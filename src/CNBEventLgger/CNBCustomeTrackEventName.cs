namespace CNBEventLgger
{
	/// <summary>
	/// Behaviour event names; a member's name is the event_name.
	/// </summary>
	public enum CNBCustomeTrackEventName
	{
		start_level,
		fail_level,
		end_level,
		use_item,
		gain_item,
	}
}
