/*
 * Carries no payload; the message type alone tells that the mafioso was promoted. Its id (the
 * MessageType field) is also the key of the role conversion in the game rules, which names the new
 * role.
 */
namespace Server
{
	public class MafiosoPromotedMessage : BaseMessage
	{
		public MafiosoPromotedMessage(byte[] data) : base(data)
		{
		}
	}
}
