/*
 * Reads the name of the member kicked out of the party: the UTF-8 text after the type byte.
 */
using System;

namespace Server
{
	public class PartyMemberKickedMessage : BaseMessage
	{
		public readonly string Username;

		public PartyMemberKickedMessage(byte[] data) : base(data)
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
