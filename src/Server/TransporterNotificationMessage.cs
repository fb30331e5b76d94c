/*
 * Carries no payload; the message type alone signals the notification.
 */
namespace Server
{
	public class TransporterNotificationMessage : BaseMessage
	{
		public TransporterNotificationMessage(byte[] data) : base(data)
		{
		}
	}

}
