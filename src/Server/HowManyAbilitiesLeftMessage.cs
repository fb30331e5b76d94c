/*
 * Reads how many uses of its ability the player has left, sent as count plus one in the byte after the
 * type byte. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class HowManyAbilitiesLeftMessage : BaseMessage
	{
		public readonly int AbilityCount;

		public HowManyAbilitiesLeftMessage(byte[] data) : base(data)
		{
			try
			{
				AbilityCount = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
