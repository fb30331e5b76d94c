/*
 * Carries no payload; the message type alone tells that this player was promoted to vampire.
 */
namespace Server
{
	public class VampirePromotedMessage : BaseMessage
	{
		public VampirePromotedMessage(byte[] data) : base(data)
		{
		}
	}
}
