/*
 * Carries no payload; the message type alone tells that one day is left before a stalemate.
 */
namespace Server
{
	public class OneDayBeforeStalemateMessage : BaseMessage
	{
		public OneDayBeforeStalemateMessage(byte[] data) : base(data)
		{
		}
	}
}
