/*
 * Carries no payload: the user tried to join games too quickly.
 */
namespace Server
{
	public class UserJoinTooFastMessage : BaseMessage
	{
		public UserJoinTooFastMessage(byte[] data) : base(data)
		{
		}
	}
}
