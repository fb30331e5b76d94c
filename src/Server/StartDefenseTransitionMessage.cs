/*
 * Reads one position from the second byte, sent as position plus one, so byte 1 gives position 0.
 */
using System;

namespace Server
{
	public class StartDefenseTransitionMessage : BaseMessage
	{
		public readonly int Position;

		public StartDefenseTransitionMessage(byte[] data) : base(data)
		{
			try
			{
				Position = Convert.ToInt32(data[1]) - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
