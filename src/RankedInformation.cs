/*
 * The user's ranked record for one game mode: career and season results, ratings, and the
 * placement and practice counts that decide whether ranked play is open and whether placement
 * games are still running.
 */
public class RankedInformation
{
	public const int RequiredGamesPlayed = 50;
	public const int RequiredPracticeGames = 10;

	public int GameMode;
	public int PracticeGamesPlayed;
	public int CareerWin;
	public int CareerLoss;
	public int CareerDraw;
	public int CareerLeaves;
	public int CareerHighRating;
	public int SeasonNumber;
	public bool IsOffseason;
	public int PlacementGamesRequired;
	public int SeasonWins;
	public int SeasonLosses;
	public int SeasonDraws;
	public int SeasonLeaves;
	public int SeasonHighRating;
	public int SeasonRating;
	public int PreviousSeasonHigh;
	public int PreviousSeasonRating;

	public int RankedGamesPlayed()
	{
		return SeasonWins + SeasonLosses + SeasonDraws + SeasonLeaves;
	}

	public bool IsRankedPlayQualified(uint gamesPlayed)
	{
		return gamesPlayed >= RequiredGamesPlayed && PracticeGamesPlayed >= RequiredPracticeGames;
	}

	public bool InPlacementMatches()
	{
		return RankedGamesPlayed() < PlacementGamesRequired;
	}

	public bool FinishedPlacementMatchesThisGame()
	{
		return PlacementGamesRequired > 0 && RankedGamesPlayed() == PlacementGamesRequired;
	}
}
