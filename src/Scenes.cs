/// <summary>
/// Game scenes listed in order, from the splash screen through gameplay.
/// </summary>
public enum Scenes
{
SplashScreen,
MainMenu,
LevelSelection,
PlayerSelection,
GamePlay
}
