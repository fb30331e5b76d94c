/*
 * Carries no payload: the host opened the list of possible roles.
 */
namespace Server
{
	public class HostClickedPossibleRolesMessage : BaseMessage
	{
		public HostClickedPossibleRolesMessage(byte[] data) : base(data)
		{
		}
	}
}
