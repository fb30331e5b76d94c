/*
 * Reads an invite to a party from the text after the type byte: "partyId*hostName", with the party
 * id in decimal.
 */
using System;

namespace Server
{
	public class PartyInviteNotificationMessage : BaseMessage
	{
		public readonly PartyInvite PartyInvite;

		public PartyInviteNotificationMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split('*');
				PartyInvite = new PartyInvite(int.Parse(parts[0]), parts[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
