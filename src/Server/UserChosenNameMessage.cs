/*
 * Reads a name a player picked: the string-table id of the text shown after the name, then the
 * player's position, each sent as value plus one, then the name as text from the fourth byte to the
 * end of the frame. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class UserChosenNameMessage : BaseMessage
	{
		public readonly int StringTableId;
		public readonly int Position;
		public readonly string PlayerName;

		public UserChosenNameMessage(byte[] data) : base(data)
		{
			try
			{
				StringTableId = data[1] - 1;
				Position = data[2] - 1;
				PlayerName = BytesToString(data, 3);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
