/*
 * Carries no payload; the message type alone tells that tonight is a full moon.
 */
namespace Server
{
	public class FullMoonNightMessage : BaseMessage
	{
		public FullMoonNightMessage(byte[] data) : base(data)
		{
		}
	}
}
