/*
 * Reads the account id of the removed friend from the decimal text after the type byte.
 */
using System;

namespace Server
{
	public class RemoveFriendMessage : BaseMessage
	{
		public readonly int AccountId;

		public RemoveFriendMessage(byte[] data) : base(data)
		{
			try
			{
				AccountId = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
