namespace GameAnalyticsSDK
{
	/// <summary>
	/// Defines whether the resource is awarded or paid.
	/// </summary>
	public enum GAResourceFlowType
	{
		/// <summary>
		/// Undefined is zero; Source is 1 and Sink is 2.
		/// </summary>
		Undefined,
		Source,
		Sink
	}
}
