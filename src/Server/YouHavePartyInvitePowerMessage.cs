/*
 * Carries no payload: this user may now invite others to the party.
 */
namespace Server
{
	public class YouHavePartyInvitePowerMessage : BaseMessage
	{
		public YouHavePartyInvitePowerMessage(byte[] data) : base(data)
		{
		}
	}
}
