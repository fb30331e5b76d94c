/*
 * Carries no payload; the message type alone marks the start of defense.
 */
namespace Server
{
	public class StartDefenseMessage : BaseMessage
	{
		public StartDefenseMessage(byte[] data) : base(data)
		{
		}
	}
}
