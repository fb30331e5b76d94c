/// <summary>
/// Stages of the end-game screens: splash, rank up, results, then the lobby.
/// </summary>
public enum EndGameView
{
	Splash,
	RankUp,
	GameResults,
	EndGameLobby,
}
