/*
 * Reads the new role from the second byte, sent as role plus one, so byte 3 gives role 2.
 */
using System;

namespace Server
{
	public class TellTownAmnesiacChangedRoleMessage : BaseMessage
	{
		public readonly int Role;

		public TellTownAmnesiacChangedRoleMessage(byte[] data) : base(data)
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
