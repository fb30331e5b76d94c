/*
 * Carries no payload: this user left the party.
 */
namespace Server
{
	public class LeavePartyMessage : BaseMessage
	{
		public LeavePartyMessage(byte[] data) : base(data)
		{
		}
	}
}
