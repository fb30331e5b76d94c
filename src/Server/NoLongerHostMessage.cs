/*
 * Carries no payload: this user is no longer the lobby's host.
 */
namespace Server
{
	public class NoLongerHostMessage : BaseMessage
	{
		public NoLongerHostMessage(byte[] data) : base(data)
		{
		}
	}
}
