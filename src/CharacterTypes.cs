/// <summary>
/// Character roles, numbered zero to six in declaration order.
/// </summary>
public enum CharacterTypes
{

	Ranged,
	Melee,
	Cavalry,
	Heavy,
	Healer,
	Special,
	Epic

}
