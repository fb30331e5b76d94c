/*
 * Reads what the spy learned: the id of the notice to show as a raw byte (never 0), then the position
 * of the player it names, sent as position plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class SpyNightAbilityMessage : BaseMessage
	{
		public readonly int Type;
		public readonly int Position;

		public SpyNightAbilityMessage(byte[] data) : base(data)
		{
			try
			{
				Type = data[1];
				Position = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
