/*
 * Reads the potion master's cooldowns: the nights until the heal, the attack and the investigate
 * potion can be used again, each sent as count plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class PotionMasterPotionsMessage : BaseMessage
	{
		public readonly int NightsUntilHealAvailable;
		public readonly int NightsUntilAttackAvailable;
		public readonly int NightsUntilInvestigateAvailable;

		public PotionMasterPotionsMessage(byte[] data) : base(data)
		{
			try
			{
				NightsUntilHealAvailable = data[1] - 1;
				NightsUntilAttackAvailable = data[2] - 1;
				NightsUntilInvestigateAvailable = data[3] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
