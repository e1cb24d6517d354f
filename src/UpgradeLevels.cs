/// <summary>
/// Upgrade levels one to four, numbered zero to three.
/// </summary>
public enum UpgradeLevels
{
	LevelOne,
	LevelTwo,
	LevelThree,
	LevelFour
}
