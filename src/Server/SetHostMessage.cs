/*
 * Carries no payload; the message type alone marks the host change.
 */
namespace Server
{
	public class SetHostMessage : BaseMessage
	{
		public SetHostMessage(byte[] data) : base(data)
		{
		}
	}

}
