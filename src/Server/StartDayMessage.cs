/*
 * Carries no payload; the message type alone marks the start of day.
 */
namespace Server
{
	public class StartDayMessage : BaseMessage
	{
		public StartDayMessage(byte[] data) : base(data)
		{
		}
	}

}
