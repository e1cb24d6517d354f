/// <summary>
/// Reward kinds: coins, or any other reward grouped under Other.
/// </summary>
public enum RewardTypes
{
	Coins,
	Other
}
