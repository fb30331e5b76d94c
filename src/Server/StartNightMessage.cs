/*
 * Carries no payload; the message type alone marks the start of night.
 */
namespace Server
{
	public class StartNightMessage : BaseMessage
	{
		public StartNightMessage(byte[] data) : base(data)
		{
		}
	}
}
