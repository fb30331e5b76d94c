/*
 * Reads the jailor's prisoner: the position, sent as position plus one, then a flag byte that is 2 when
 * the jailor has executed a town member (1 otherwise). A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class JailedTargetMessage : BaseMessage
	{
		public readonly int Position;
		public readonly bool HasKilledTown;

		public JailedTargetMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				HasKilledTown = GetBoolValue(data[2]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
