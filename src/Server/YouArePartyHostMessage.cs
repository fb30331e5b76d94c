/*
 * Carries no payload: this user is now the party's host.
 */
namespace Server
{
	public class YouArePartyHostMessage : BaseMessage
	{
		public YouArePartyHostMessage(byte[] data) : base(data)
		{
		}
	}
}
