/// <summary>
/// Constant keys naming interstitial and rewarded ad entries and their failovers, plus the key that
/// flags real-time bidding.
/// </summary>
public static class RTBConstants
{
	public const string Interstitial_Hash_Key = "interstitialAd";

	public const string Rewarded_Hash_Key = "RewardedAd";

	public const string Interstitial_Failover_Hash_Key = "interstitialFailover";

	public const string Rewarded_Failover_Hash_Key = "rewardedFailover";

	public const string RTBKey = "isRtb";
}
