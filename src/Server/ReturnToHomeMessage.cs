/*
 * Carries no payload; the message type alone signals the return home.
 */
namespace Server
{
	public class ReturnToHomeMessage : BaseMessage
	{
		public ReturnToHomeMessage(byte[] data) : base(data)
		{
		}
	}
}
