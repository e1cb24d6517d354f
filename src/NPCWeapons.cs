/// <summary>
/// NPC weapon modes: melee, projectile, sequential firing or healing.
/// </summary>
public enum NPCWeapons
{
	MELEE,
	PROJECTILE,
	SEQUENCIAL,
	HEALER
}
