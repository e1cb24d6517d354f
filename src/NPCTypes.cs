/// <summary>
/// NPC unit kinds across ground, air, car and ship forms.
/// </summary>
public enum NPCTypes
{
	Melee,
	Ranged,
	Cavalry,
	AirWithContinueFire ,
	AirWithStaticFire,
	Cars,
	Ships
}
