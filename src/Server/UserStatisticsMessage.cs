/*
 * Reads the user's game counts from the comma-separated decimal text after the type byte: games
 * played, won, lost, drawn, disconnected, then friends referred.
 */
using System;

namespace Server
{
	public class UserStatisticsMessage : BaseMessage
	{
		public readonly UserStatistics Statistics;

		public UserStatisticsMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split(',');
				Statistics.GamesPlayed = int.Parse(parts[0]);
				Statistics.GamesWon = int.Parse(parts[1]);
				Statistics.GamesLost = int.Parse(parts[2]);
				Statistics.GamesDrawn = int.Parse(parts[3]);
				Statistics.GamesDisconnected = int.Parse(parts[4]);
				Statistics.FriendsReferred = int.Parse(parts[5]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
