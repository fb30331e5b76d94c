/*
 * Reads a friend's change of name from the text after the type byte: "oldName*newName".
 */
using System;

namespace Server
{
	public class FriendsNewUsernameMessage : BaseMessage
	{
		public readonly string OldUsername;
		public readonly string NewUsername;

		public FriendsNewUsernameMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split('*');
				OldUsername = parts[0];
				NewUsername = parts[1];
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
