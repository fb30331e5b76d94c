/*
 * Serializes to just the RankedQueueAccept id byte and the zero terminator.
 */
using UnityEngine;


namespace Client.Home
{
    public class RankedQueueAcceptMessage : BaseMessage
    {

        public RankedQueueAcceptMessage() : base(MessageType.RankedQueueAccept)
        {
        }
    }
}
