/*
 * Serializes to just the FBAchievementShare id byte and zero terminator.
 */
namespace Client.Home
{

    public class FBAchievementShareMessage : BaseMessage
    {
        public FBAchievementShareMessage() : base(MessageType.FBAchievementShare)
        {
        }
    }
}
