/*
 * Reads how many players are online and how many games run, as decimal text after the type byte
 * joined by '*': "players*games".
 */
using System;

namespace Server
{
	public class HowManyPlayersAndGamesMessage : BaseMessage
	{
		public readonly int PlayerCount;
		public readonly int GameCount;

		public HowManyPlayersAndGamesMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split('*');
				PlayerCount = int.Parse(parts[0]);
				GameCount = int.Parse(parts[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
