/*
 * Reads the name of the member who left the party: the UTF-8 text after the type byte.
 */
using System;

namespace Server
{
	public class PartyMemberLeftMessage : BaseMessage
	{
		public readonly string Username;

		public PartyMemberLeftMessage(byte[] data) : base(data)
		{
			try
			{
				Username = BytesToString(data, 1);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
