/*
 * Carries no payload: the host opened the role catalog.
 */
namespace Server
{
	public class HostClickedCatalogMessage : BaseMessage
	{
		public HostClickedCatalogMessage(byte[] data) : base(data)
		{
		}
	}
}
