/*
 * Reads the jailor's note on an executed player: the player's position, then the index of the reason
 * the jailor chose, each sent as value plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class JailorDeathNoteMessage : BaseMessage
	{
		public readonly int Position;
		public readonly int Choice;

		public JailorDeathNoteMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				Choice = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
