/*
 * Reads a role id and a position, each sent as value plus one. A target position is read only when
 * the message is exactly four bytes long; otherwise TargetPosition stays null.
 */
using System;

namespace Server
{
	public class RoleAndPositionMessage : BaseMessage
	{
		public readonly int RoleId;
		public readonly int Position;
		public readonly int? TargetPosition;

		public RoleAndPositionMessage(byte[] data) : base(data)
		{
			try
			{
				RoleId = Convert.ToByte(data[1]) - 1;
				Position = Convert.ToByte(data[2]) - 1;

				if (data.Length == 4)
				{
					TargetPosition = Convert.ToByte(data[3]) - 1;
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
