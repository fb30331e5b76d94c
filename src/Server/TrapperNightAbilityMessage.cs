/*
 * Reads the role id that the trapper learns from its trap, sent as id plus one in the byte after the
 * type byte. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class TrapperNightAbilityMessage : BaseMessage
	{
		public readonly int RoleId;

		public TrapperNightAbilityMessage(byte[] data) : base(data)
		{
			try
			{
				RoleId = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
