/*
 * Serializes to two bytes: the LeaveGame id, then the zero terminator.
 */
namespace Client.Game
{
    public class LeaveGameMessage : BaseMessage
    {
        public LeaveGameMessage() : base(MessageType.LeaveGame)
        {
        }
    }
}
