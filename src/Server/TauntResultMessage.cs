/*
 * Carries no payload; the message type alone reports a taunt's result, which the game only logs.
 */
namespace Server
{
	public class TauntResultMessage : BaseMessage
	{
		public TauntResultMessage(byte[] data) : base(data)
		{
		}
	}
}
