/*
 * Reads the name of the party's new host: the UTF-8 text after the type byte.
 */
using System;

namespace Server
{
	public class NewPartyHostNotificationMessage : BaseMessage
	{
		public readonly string Username;

		public NewPartyHostNotificationMessage(byte[] data) : base(data)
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
