/*
 * Reads the position of a mayor who revealed after voting, whose vote now counts two more from the
 * byte after the type byte, sent as position plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class MayorRevealedAndAlreadyVotedMessage : BaseMessage
	{
		public readonly int Position;

		public MayorRevealedAndAlreadyVotedMessage(byte[] data) : base(data)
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
