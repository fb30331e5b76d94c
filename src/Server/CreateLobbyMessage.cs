/*
 * Reads a new lobby: a flag byte telling whether this user is its host (1 false, 2 true), then the
 * game mode id plus one.
 */
using System;

namespace Server
{
	public class CreateLobbyMessage : BaseMessage
	{
		public readonly bool IsHost;
		public readonly int GameModeId;

		public CreateLobbyMessage(byte[] data) : base(data)
		{
			try
			{
				IsHost = GetBoolValue(data[1]);
				GameModeId = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
