/*
 * Carries no payload; the message type alone tells that this player converts to pestilence. Its id
 * (the MessageType field) is also the key of the role conversion in the game rules, which names the
 * new role.
 */
namespace Server
{
	public class PestilenceConversionMessage : BaseMessage
	{
		public PestilenceConversionMessage(byte[] data) : base(data)
		{
		}
	}
}
