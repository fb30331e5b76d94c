/*
 * Carries no payload; the message type alone marks the first day.
 */
namespace Server
{
	public class StartFirstDayMessage : BaseMessage
	{
		public StartFirstDayMessage(byte[] data) : base(data)
		{
		}
	}
}
