/*
 * Reads a new vampire: the position, sent as position plus one, then a flag byte that is 2 when it is
 * now the youngest vampire (1 otherwise). A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class AddVampireMessage : BaseMessage
	{
		public readonly int Position;
		public readonly bool IsYoungest;

		public AddVampireMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				IsYoungest = GetBoolValue(data[2]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
