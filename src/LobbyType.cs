/// <summary>
/// Kind of lobby, numbered implicitly from Classic at 0.
/// </summary>
public enum LobbyType
{
	Classic, // Classic Game
	Custom, // Custom Game
	Ranked, // Ranked Game
}
