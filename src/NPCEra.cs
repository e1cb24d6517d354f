/// <summary>
/// NPC era variants, with None as the default zero value.
/// </summary>
public enum NPCEra
{
	None,
	Giant,
	Kamikaze,
	FireThrower
}
