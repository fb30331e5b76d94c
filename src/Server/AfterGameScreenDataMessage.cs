/*
 * Reads the end-of-game summary from the text after the type byte, split on '*'. The first part is
 * "gameMode,eloChange,endGameTimeSeconds,gameResult,meritPointsAwarded,winningGroup" (gameResult
 * 0 loss, 1 win, 2 draw). Each further part is one player: "originalName,accountName,position,
 * status,role,role,..." with the 0-based position, an EndGamePartyMemberStatus number and the ids
 * of the roles the player held, the last one final.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class AfterGameScreenDataMessage : BaseMessage
	{
		public readonly int GameMode;
		public readonly int ELOChange;
		public readonly int EndGameTimeSeconds;
		public readonly EndGameResult GameResult;
		public readonly int MeritPointsAwarded;
		public readonly int WinningGroup;
		public readonly List<EndGamePartyMemberInfo> PlayerList = new List<EndGamePartyMemberInfo>();

		public AfterGameScreenDataMessage(byte[] data) : base(data)
		{
			try
			{
				string[] sections = BytesToString(data, 1).Split('*');

				string[] header = sections[0].Split(',');
				GameMode = int.Parse(header[0]);
				ELOChange = int.Parse(header[1]);
				EndGameTimeSeconds = int.Parse(header[2]);
				GameResult = (EndGameResult)int.Parse(header[3]);
				MeritPointsAwarded = int.Parse(header[4]);
				WinningGroup = int.Parse(header[5]);

				for (int i = 1; i < sections.Length; i++)
				{
					string[] parts = sections[i].Split(',');
					EndGamePartyMemberInfo player = new EndGamePartyMemberInfo(parts[0], parts[1], int.Parse(parts[2]),
						(EndGamePartyMemberStatus)int.Parse(parts[3]));
					for (int j = 4; j < parts.Length; j++)
					{
						player.Roles.Add(int.Parse(parts[j]));
					}
					PlayerList.Add(player);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
