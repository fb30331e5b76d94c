/*
 * Reads the targeted role from the second byte, sent as role plus one, so byte 7 gives role 6.
 */
using System;

namespace Server
{
	public class TellJanitorTargetsRoleMessage : BaseMessage
	{
		public readonly int Role;

		public TellJanitorTargetsRoleMessage(byte[] data) : base(data)
		{
			try
			{
				this.Role = Convert.ToInt32(data[1]) - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
