/*
 * Carries no payload; the message type alone tells that the vampire hunter was promoted. Its id (the
 * MessageType field) is also the key of the role conversion in the game rules, which names the new
 * role.
 */
namespace Server
{
	public class VampireHunterPromotedMessage : BaseMessage
	{
		public VampireHunterPromotedMessage(byte[] data) : base(data)
		{
		}
	}
}
