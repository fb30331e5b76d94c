/*
 * Serializes to just the PartyLeave id byte and the zero terminator.
 */
namespace Client.Lobby
{
    public class PartyLeave : BaseMessage
    {
        public PartyLeave() : base(MessageType.PartyLeave)
        {
        }

    }
}
