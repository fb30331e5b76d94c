/*
 * Carries no payload: this user was kicked out of the party.
 */
namespace Server
{
	public class KickedFromPartyMessage : BaseMessage
	{
		public KickedFromPartyMessage(byte[] data) : base(data)
		{
		}
	}
}
