/*
 * Reads the status of this user's answer to a party invite (a PartyMemberInviteStatus), stored
 * plus one in the byte after the type byte.
 */
using System;

namespace Server
{
	public class AcceptedPartyInviteMessage : BaseMessage
	{
		public readonly PartyMemberInviteStatus Status;

		public AcceptedPartyInviteMessage(byte[] data) : base(data)
		{
			try
			{
				Status = (PartyMemberInviteStatus)(data[1] - 1);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
