/*
 * Carries no payload: the login went through and the home page may load.
 */
namespace Server
{
	public class LoadHomePageMessage : BaseMessage
	{
		public LoadHomePageMessage(byte[] data) : base(data)
		{
		}
	}
}
