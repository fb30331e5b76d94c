/*
 * Reads how a pirate duel went: the pirate's attack, then the defense of the dueled player, each a raw
 * byte (1 to 3) of its enum. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class PirateDuelOutcomeMessage : BaseMessage
	{
		public readonly PirateDuelAttack Attack;
		public readonly PirateDuelDefense Defense;

		public PirateDuelOutcomeMessage(byte[] data) : base(data)
		{
			try
			{
				Attack = (PirateDuelAttack)data[1];
				Defense = (PirateDuelDefense)data[2];
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
