/*
 * Serializes to just the VoteGuilty id byte and the zero terminator.
 */
namespace Client.Game
{
    public class VoteGuiltyMessage : BaseMessage
    {
        public VoteGuiltyMessage() : base(MessageType.VoteGuilty)
        {
        }
    }
}
