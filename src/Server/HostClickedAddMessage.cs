/*
 * Reads the id of the role the host added, stored plus one in the byte after the type byte.
 */
using System;

namespace Server
{
	public class HostClickedAddMessage : BaseMessage
	{
		public readonly int RoleId;

		public HostClickedAddMessage(byte[] data) : base(data)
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
