/*
 * Carries no payload: the server asks the mobile client to play an ad.
 */
namespace Server
{
	public class MobilePlayAdMessage : BaseMessage
	{
		public MobilePlayAdMessage(byte[] data) : base(data)
		{
		}
	}
}
