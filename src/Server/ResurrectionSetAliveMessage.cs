/*
 * Reads the position of a player who is alive again after being resurrected from the byte after the
 * type byte, sent as position plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class ResurrectionSetAliveMessage : BaseMessage
	{
		public readonly int Position;

		public ResurrectionSetAliveMessage(byte[] data) : base(data)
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
