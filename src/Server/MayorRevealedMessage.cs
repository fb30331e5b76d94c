/*
 * Reads the position of the mayor who revealed from the byte after the type byte, sent as position
 * plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class MayorRevealedMessage : BaseMessage
	{
		public readonly int Position;

		public MayorRevealedMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
