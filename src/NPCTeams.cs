/// <summary>
/// Two opposing NPC teams, with TeamA as the zero value.
/// </summary>
public enum NPCTeams
{
	TeamA,
	TeamB
}
