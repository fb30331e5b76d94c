/*
 * Carries no payload; the message type alone marks the night transition.
 */
namespace Server
{
	public class StartNightTransitionMessage : BaseMessage
	{
		public StartNightTransitionMessage(byte[] data) : base(data)
		{
		}
	}
}
