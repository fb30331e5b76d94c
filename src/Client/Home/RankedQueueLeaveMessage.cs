/*
 * Serializes to just the RankedQueueLeave id byte and the zero terminator.
 */
namespace Client.Home
{
    public class RankedQueueLeaveMessage : BaseMessage
    {
        public RankedQueueLeaveMessage() : base(MessageType.RankedQueueLeave)
        {
        }

    }
}
