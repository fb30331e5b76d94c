/*
 * Carries no payload: the Steam login found a linked account.
 */
namespace Server
{
	public class SteamLoginAccountLinkedMessage : BaseMessage
	{
		public SteamLoginAccountLinkedMessage(byte[] data) : base(data)
		{
		}
	}
}
