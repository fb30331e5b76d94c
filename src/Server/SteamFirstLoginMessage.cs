/*
 * Carries no payload; the message type alone marks the first login.
 */
namespace Server
{
	public class SteamFirstLoginMessage : BaseMessage
	{
		public SteamFirstLoginMessage(byte[] data) : base(data)
		{
		}
	}
}
