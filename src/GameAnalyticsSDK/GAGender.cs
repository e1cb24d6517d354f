namespace GameAnalyticsSDK
{			
	/// <summary>
	/// Defines a Player's gender
	/// </summary>
	public enum GAGender
	{
		/// <summary>
		/// Undefined is zero, so an unset gender is Undefined, not male.
		/// </summary>
		Undefined,
		male,
		female
	}
}
