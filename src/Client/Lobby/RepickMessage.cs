/*
 * Outgoing lobby request carrying only the Repick message type.
 */
namespace Client.Lobby
{
    public class RepickMessage : BaseMessage
    {
        public RepickMessage() : base(MessageType.Repick)
        {
        }
    }
}
