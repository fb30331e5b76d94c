/*
 * Reads the name of the member who may now invite others: the UTF-8 text after the type byte.
 */
using System;

namespace Server
{
	public class PartyInvitePowerNotificationMessage : BaseMessage
	{
		public readonly string Username;

		public PartyInvitePowerNotificationMessage(byte[] data) : base(data)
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
