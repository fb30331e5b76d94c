/*
 * Reads the position of the player's rival from the byte after the type byte, sent as position plus
 * one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class RivalTargetMessage : BaseMessage
	{
		public readonly int Position;

		public RivalTargetMessage(byte[] data) : base(data)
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
