/*
 * Reads a whisper: the source type as a raw byte (1 sent by this player, 2 received by it, 3 seen
 * passing between two others), a position and a second position, each sent as position plus one (the
 * second is unused but still sent for types 1 and 2), then the text from the fifth byte to the end of
 * the frame. A missing byte before the text is reported as a format error.
 */
using System;

namespace Server
{
	public class PrivateMessage : BaseMessage
	{
		public readonly int SourceType;
		public readonly int Position;
		public readonly int Position2;
		public readonly string Message;

		public PrivateMessage(byte[] data) : base(data)
		{
			try
			{
				SourceType = data[1];
				Position = data[2] - 1;
				Position2 = data[3] - 1;
				Message = BytesToString(data, 4);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
