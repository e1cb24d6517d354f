namespace GameAnalyticsSDK
{
	/// <summary>
	/// The player's progress in the area, level etc.
	/// </summary>
	public enum GAProgressionStatus
	{
		/// <summary>
		/// Undefined is zero; Start is 1, Complete is 2 and Fail is 3.
		/// </summary>
		Undefined,
		Start,
		Complete,
		Fail
	}
}
