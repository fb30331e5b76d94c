/*
 * A ping packet is two bytes: the Ping id and the terminator.
 */
namespace Client.Global
{

    public class PingMessage : BaseMessage
    {
        public PingMessage() : base(MessageType.Ping)
        {
        }
    }
}
