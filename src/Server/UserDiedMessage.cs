/*
 * Carries no payload; the message type alone reports the death.
 */
namespace Server
{
	public class UserDiedMessage : BaseMessage
	{
		public UserDiedMessage(byte[] data) : base(data)
		{
		}
	}
}
