/*
 * Reads the position of the mafia member who was jailed from the byte after the type byte, sent as
 * position plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class MafiaWasJailedMessage : BaseMessage
	{
		public readonly int Position;

		public MafiaWasJailedMessage(byte[] data) : base(data)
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
