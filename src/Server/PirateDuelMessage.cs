/*
 * Carries no payload; the message type alone tells that a pirate duels this player tonight.
 */
namespace Server
{
	public class PirateDuelMessage : BaseMessage
	{
		public PirateDuelMessage(byte[] data) : base(data)
		{
		}
	}
}
