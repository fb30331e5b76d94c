/*
 * Carries no payload; nothing reads it yet.
 */
namespace Server
{
	public class PlayerStatisticsMessage : BaseMessage
	{
		public PlayerStatisticsMessage(byte[] data) : base(data)
		{
		}
	}
}
