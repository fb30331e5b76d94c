/*
 * Reads who whispered to whom: the sender's position, then the receiver's, each sent as position plus
 * one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class NotifyPrivateMessage : BaseMessage
	{
		public readonly int FromPosition;
		public readonly int ToPosition;

		public NotifyPrivateMessage(byte[] data) : base(data)
		{
			try
			{
				FromPosition = data[1] - 1;
				ToPosition = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
