/*
 * Carries no payload; the message type alone tells that the vigilante shot a town member.
 */
namespace Server
{
	public class VigilanteKilledTownMessage : BaseMessage
	{
		public VigilanteKilledTownMessage(byte[] data) : base(data)
		{
		}
	}
}
