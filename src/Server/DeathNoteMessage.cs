/*
 * Reads the position of a dead player, sent as position plus one, and the death note left on the body
 * as text from the third byte to the end of the frame. A missing position byte is reported as a format
 * error.
 */
using System;

namespace Server
{
	public class DeathNoteMessage : BaseMessage
	{
		public readonly int Position;
		public readonly string DeathNote;

		public DeathNoteMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				DeathNote = BytesToString(data, 2);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
