/*
 * Serializes to only the CauldronComplete id byte and the zero terminator.
 */
namespace Client.Home
{
    public class CauldronCompleteMessage : BaseMessage
    {
        public CauldronCompleteMessage() : base(MessageType.CauldronComplete)
        {
        }
    }
}
