/*
 * Reads the seconds until the next daily win bonus from the decimal text after the type byte.
 */
using System;

namespace Server
{
	public class LastBonusWinTimeMessage : BaseMessage
	{
		public readonly int LastBonusWinTime;

		public LastBonusWinTimeMessage(byte[] data) : base(data)
		{
			try
			{
				LastBonusWinTime = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
