/*
 * Reads the position of a player the lookout saw visit its target from the byte after the type byte,
 * sent as position plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class LookoutNightAbilityMessage : BaseMessage
	{
		public readonly int Position;

		public LookoutNightAbilityMessage(byte[] data) : base(data)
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
