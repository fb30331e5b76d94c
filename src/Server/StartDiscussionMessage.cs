/*
 * Carries no payload; the message type alone marks the start of discussion.
 */
namespace Server
{
	public class StartDiscussionMessage : BaseMessage
	{
		public StartDiscussionMessage(byte[] data) : base(data)
		{
		}
	}
}
