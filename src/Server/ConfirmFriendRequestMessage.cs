/*
 * Reads the answer to accepting a friend request: a flag byte for success (1 false, 2 true), then,
 * on success, text like AddFriendMessage's: "accountId,<status>,<ownsCoven>", where the status is
 * the character whose code is the ActivityStatus and ownsCoven a character whose code is a flag
 * byte (1 false, 2 true).
 */
using System;

namespace Server
{
	public class ConfirmFriendRequestMessage : BaseMessage
	{
		public readonly bool Success;
		public readonly int AccountID;
		public readonly ActivityStatus Status;
		public readonly bool OwnsCoven;

		public ConfirmFriendRequestMessage(byte[] data) : base(data)
		{
			try
			{
				Success = GetBoolValue(data[1]);
				if (Success)
				{
					string[] parts = BytesToString(data, 2).Split(',');
					AccountID = int.Parse(parts[0]);
					Status = (ActivityStatus)Convert.ToInt32(parts[1][0]);
					OwnsCoven = GetBoolValue(Convert.ToByte(parts[2][0]));
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
