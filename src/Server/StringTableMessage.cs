/*
 * Reads the id of a string-table text to show in the game chat, sent as id plus one in the byte after
 * the type byte (id 10 tells the player it is blackmailed). A missing byte is reported as a format
 * error.
 */
using System;

namespace Server
{
	public class StringTableMessage : BaseMessage
	{
		public readonly int StringTableId;

		public StringTableMessage(byte[] data) : base(data)
		{
			try
			{
				StringTableId = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
