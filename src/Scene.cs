/// <summary>
/// Top-level client scenes, from None at 0 through loading, login, home, lobby and game to end
/// game.
/// </summary>
public enum Scene
{
	None = 0,
	Loading = 1,
	Login = 2,
	Home = 3,
	Lobby = 4,
	Game = 5,
	EndGame = 6,
	ErrorScene = 7
}
