/*
 * Serializes to only the RequestPlayerStatistics id and the zero terminator.
 */
namespace Client.Global
{
    public class RequestPlayerStatisticsMessage : BaseMessage
    {
        public RequestPlayerStatisticsMessage() : base(MessageType.RequestPlayerStatistics)
        {
        }
    }
}
