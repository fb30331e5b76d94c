/*
 * Reads a host flag and an inverted self flag from bytes 1 and 2, then '*'-separated text starting
 * at byte 3. That text holds a username and a field whose first two character codes, each minus
 * one, give the lobby position and icon id.
 */
using System;

namespace Server
{
	public class UserJoinedGameMessage : BaseMessage
	{
		public readonly bool IsHost;
		public readonly bool IsMe;
		public readonly string Username;
		public readonly int LobbyPosition;
		public readonly int LobbyIconId;

		public UserJoinedGameMessage(byte[] data) : base(data)
		{
			try
			{
				string[] userData = BytesToString(data, 3).Split('*');
				IsHost = GetBoolValue(data[1]);
				IsMe = !GetBoolValue(data[2]);
				Username = userData[0];
				LobbyPosition = userData[1][0] - 1;
				LobbyIconId = userData[1][1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
