/*
 * Reads the position of a user who left while the names were being picked from the byte after the type
 * byte, sent as position plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class UserLeftDuringSelectionMessage : BaseMessage
	{
		public readonly int Position;

		public UserLeftDuringSelectionMessage(byte[] data) : base(data)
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
