/// <summary>
/// Index of each overall game count: played, won, lost, drawn, disconnected.
/// </summary>
public enum UserStatisticType
{
	GamesPlayed = 0,
	GamesWon = 1,
	GamesLost = 2,
	GamesDrawn = 3,
	GamesDisconnected = 4,
}
