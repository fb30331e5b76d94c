/*
 * Reads the disconnected user's position from the second byte, sent as position plus one.
 */
using System;

namespace Server
{
	public class UserDisconnectedMessage : BaseMessage
	{
		public readonly int Position;

		public UserDisconnectedMessage(byte[] data) : base(data)
		{
			try
			{
				Position = Convert.ToInt32(data[1]) - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
