/*
 * Carries no payload: the host started the game and the countdown begins.
 */
namespace Server
{
	public class HostClickedStartMessage : BaseMessage
	{
		public HostClickedStartMessage(byte[] data) : base(data)
		{
		}
	}
}
