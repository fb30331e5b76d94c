/*
 * Carries no payload; the message type alone triggers the popup.
 */
namespace Server
{
	public class SteamPopupMessage : BaseMessage
	{
		public SteamPopupMessage(byte[] data) : base(data)
		{
		}
	}
}
