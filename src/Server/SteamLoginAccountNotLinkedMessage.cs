/*
 * Carries no payload; the message type alone signals the unlinked account.
 */
namespace Server
{
	public class SteamLoginAccountNotLinkedMessage : BaseMessage
	{
		public SteamLoginAccountNotLinkedMessage(byte[] data) : base(data)
		{
		}
	}
}
