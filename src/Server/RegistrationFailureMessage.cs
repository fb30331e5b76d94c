/*
 * Carries no payload: an account registration failed.
 */
namespace Server
{
	public class RegistrationFailureMessage : BaseMessage
	{
		public RegistrationFailureMessage(byte[] data) : base(data)
		{
		}
	}
}
