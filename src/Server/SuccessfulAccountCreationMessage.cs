/*
 * Carries no payload; the message type alone confirms account creation.
 */
namespace Server
{
	public class SuccessfulAccountCreationMessage : BaseMessage
	{
		public SuccessfulAccountCreationMessage(byte[] data) : base(data)
		{
		}
	}
}
