/*
 * Reads the position of the user who left, stored plus one in the byte after the type byte.
 */
using System;

namespace Server
{
	public class UserLeftGameMessage : BaseMessage
	{
		public readonly int Position;

		public UserLeftGameMessage(byte[] data) : base(data)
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
