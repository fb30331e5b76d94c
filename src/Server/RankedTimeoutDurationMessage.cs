/*
 * Reads how many seconds the user must wait before queuing for ranked again, from the decimal
 * text after the type byte.
 */
using System;

namespace Server
{
	public class RankedTimeoutDurationMessage : BaseMessage
	{
		public readonly int Duration;

		public RankedTimeoutDurationMessage(byte[] data) : base(data)
		{
			try
			{
				Duration = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
