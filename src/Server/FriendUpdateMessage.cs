/*
 * Reads a friend's new presence from the text after the type byte: "accountId,<status>", where the
 * status is the character whose code is the ActivityStatus (1 to 6).
 */
using System;

namespace Server
{
	public class FriendUpdateMessage : BaseMessage
	{
		public readonly int AccountID;
		public readonly ActivityStatus Status;

		public FriendUpdateMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split(',');
				AccountID = int.Parse(parts[0]);
				Status = (ActivityStatus)Convert.ToInt32(parts[1][0]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
