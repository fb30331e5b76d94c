/*
 * Serializes to just the FBWinShare id byte and the zero terminator.
 */
namespace Client.Home
{
    public class FBWinShareMessage : BaseMessage
    {
        public FBWinShareMessage() : base(MessageType.FBWinShare)
        {
        }
    }
}
