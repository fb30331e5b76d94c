/*
 * Reads why an invite this user sent failed: the PartyMemberInviteStatus plus one in the byte after the
 * type byte, then the invited user's name as UTF-8 text.
 */
using System;

namespace Server
{
	public class PartyInviteFailedMessage : BaseMessage
	{
		public readonly PartyMemberInviteStatus Status;
		public readonly string Username;

		public PartyInviteFailedMessage(byte[] data) : base(data)
		{
			try
			{
				Status = (PartyMemberInviteStatus)(data[1] - 1);
				Username = BytesToString(data, 2);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
