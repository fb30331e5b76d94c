/*
 * Reads the achievement id offered for a Facebook share from the byte after the type byte. As in
 * EarnedAchievementMessage, one is subtracted, so byte 3 gives id 2. A message without that byte
 * is reported through ThrowNetworkMessageFormatException.
 */
using System;

namespace Server
{
    /// <summary>
    /// facebook achievement completed message.
    /// </summary>
    public class FacebookShareAchievementMessage : BaseMessage
    {
        /// <summary>
        /// Facebook achievement id of the achievement just won.
        /// </summary>
        public readonly int AchievementId;

        /// <summary>
        /// Constructor that builds this message from a raw network message.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public FacebookShareAchievementMessage(Byte[] data) : base(data)
        {
            try
            {
                AchievementId = Convert.ToInt32(data[1]) - 1; // Server is using 1 based indexing still
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }
    }
}
