/*
 * Serializes to only the RequestCauldronStatus id and the zero terminator.
 */
namespace Client.Home
{
    public class RequestCauldronStatusMessage : BaseMessage
    {
        public RequestCauldronStatusMessage() : base(MessageType.RequestCauldronStatus)
        {
        }
    }
}
