/*
 * Reads the position of a player the ghoul rotted from the byte after the type byte, sent as position
 * plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class GhoulRottedMessage : BaseMessage
	{
		public readonly int Position;

		public GhoulRottedMessage(byte[] data) : base(data)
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
