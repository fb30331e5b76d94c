/*
 * Reads the index in the custom role list of the role the host removed, stored plus one in the
 * byte after the type byte.
 */
using System;

namespace Server
{
	public class HostClickedRemoveMessage : BaseMessage
	{
		public readonly int Index;

		public HostClickedRemoveMessage(byte[] data) : base(data)
		{
			try
			{
				Index = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
