/// <summary>
/// Overall game counts for a user, plus the number of friends referred.
/// </summary>
public struct UserStatistics
{
	public int GamesPlayed, GamesWon, GamesLost, GamesDrawn, GamesDisconnected, FriendsReferred;
}
