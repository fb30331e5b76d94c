/*
 * Reads the new host's lobby position, stored plus one in the byte after the type byte.
 */
using System;

namespace Server
{
	public class AssignNewHostMessage : BaseMessage
	{
		public readonly int NewHostPosition;

		public AssignNewHostMessage(byte[] data) : base(data)
		{
			try
			{
				NewHostPosition = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
