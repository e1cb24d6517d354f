/// <summary>
/// Air unit behaviour tiers, from none to patrolling attack or staying airborne.
/// </summary>
public enum AirForceTier
{
	None,
	PatrolingAttack,
	StayInAir
}
