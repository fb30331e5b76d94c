/*
 * Reads one earned achievement id from the single byte after the type byte, minus one, so byte 10
 * gives achievement 9. Ids therefore run up to 254, and a 0 byte gives -1. A missing byte is
 * reported as a format error.
 */
using System;

namespace Server
{
    /// <summary>
    /// Earned a single achievement message.
    /// </summary>
    public class EarnedAchievementMessage : BaseMessage
    {
        /// <summary>
        /// Constructor that builds this message from raw message data.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public EarnedAchievementMessage(Byte[] data) : base(data)
        {
            try
            {
                Achievement = Convert.ToInt32(data[1]) - 1; // Server is using 1 based indexing still
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }

        public readonly int Achievement;
    }
}
