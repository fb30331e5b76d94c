/*
 * Reads whether the friend request went out from the flag byte after the type byte (1 false,
 * 2 true).
 */
using System;

namespace Server
{
	public class AddFriendRequestMessage : BaseMessage
	{
		public readonly bool Success;

		public AddFriendRequestMessage(byte[] data) : base(data)
		{
			try
			{
				Success = GetBoolValue(data[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
