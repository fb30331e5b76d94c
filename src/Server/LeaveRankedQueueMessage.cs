/*
 * Carries no payload: this user left the ranked queue.
 */
namespace Server
{
	public class LeaveRankedQueueMessage : BaseMessage
	{
		public LeaveRankedQueueMessage(byte[] data) : base(data)
		{
		}
	}
}
