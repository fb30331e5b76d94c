/*
 * Carries no payload; the message type alone tells that the player on trial is being lynched.
 */
namespace Server
{
	public class LynchUserMessage : BaseMessage
	{
		public LynchUserMessage(byte[] data) : base(data)
		{
		}
	}
}
