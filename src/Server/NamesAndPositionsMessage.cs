/*
 * Reads a player's position, sent as position plus one, and the player's name as text from the third
 * byte to the end of the frame. A missing position byte is reported as a format error.
 */
using System;

namespace Server
{
	public class NamesAndPositionsMessage : BaseMessage
	{
		public readonly int Position;
		public readonly string PlayerName;

		public NamesAndPositionsMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				PlayerName = BytesToString(data, 2);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
