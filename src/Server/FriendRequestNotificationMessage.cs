/*
 * Reads the friend requests waiting for this user: records split on '*', each "name,accountId".
 * A frame with only the type byte carries none.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class FriendRequestNotificationMessage : BaseMessage
	{
		public readonly List<FriendRequest> notifications = new List<FriendRequest>();

		public FriendRequestNotificationMessage(byte[] data) : base(data)
		{
			try
			{
				string text = BytesToString(data, 1);
				if (text.Length > 0)
				{
					foreach (string record in text.Split('*'))
					{
						string[] parts = record.Split(',');
						notifications.Add(new FriendRequest(parts[0], int.Parse(parts[1])));
					}
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
