/*
 * Serializes to just the VoteInnocent id byte and the zero terminator.
 */
namespace Client.Game
{
    public class VoteInnocentMessage : BaseMessage
    {
        public VoteInnocentMessage() : base(MessageType.VoteInnocent)
        {
        }
    }
}
