/// <summary>
/// Game mode labels: ranked, rapid or custom game.
/// </summary>
public enum GameModeTag
{
	Ranked = 0,
	Rapid = 1,
	CustomGame = 2,
}
