namespace GameAnalyticsSDK
{
	/// <summary>
	/// The severity level of errors
	/// </summary>
	public enum GAErrorSeverity
	{
		/// <summary>
		/// Undefined is zero; severities then rise from Debug at 1 to Critical at 5.
		/// </summary>
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}
}
