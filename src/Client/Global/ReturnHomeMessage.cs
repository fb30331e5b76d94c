/*
 * Serializes to two bytes: the ReturnHome id, then the zero terminator.
 */
namespace Client.Global
{
    public class ReturnHomeMessage : BaseMessage
    {
        public ReturnHomeMessage() : base(MessageType.ReturnHome)
        {
        }
    }
}
