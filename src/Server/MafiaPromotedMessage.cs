/*
 * Carries no payload; the message type alone tells that this mafia member was promoted. Its id (the
 * MessageType field) is also the key of the role conversion in the game rules, which names the new
 * role.
 */
namespace Server
{
	public class MafiaPromotedMessage : BaseMessage
	{
		public MafiaPromotedMessage(byte[] data) : base(data)
		{
		}
	}
}
