/// <summary>
/// NPC behaviour states, from idle through combat, death, retreat and flight.
/// </summary>
public enum NPCStates
{
	Idle,
	Search,
	Chase,
	Strafe,
	Attack,
	Dead,
	Retreat,
	FlyUp,
	FlyDown
}
