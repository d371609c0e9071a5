namespace M4.DataFeed
{
	/// <summary>
	/// UNKNOWN_TYPE is 0, so a default value reads as unknown rather than REGULAR.
	/// </summary>
	public enum ExecutionType
	{
		UNKNOWN_TYPE,
		REGULAR,
		AMO,
		BO,
		CO
	}
}
