/*
 * Reads the winning group id from the byte after the type byte. Unlike the Facebook
 * achievement-share message, no one is subtracted, so byte 3 gives group 3. A message with no
 * payload byte is reported as a format error.
 */
using System;

namespace Server
{
    /// <summary>
    /// facebook share win message.
    /// </summary>
    public class FacebookShareWinMessage : BaseMessage
    {
        /// <summary>
        /// The group id of the team who won
        /// </summary>
        public readonly int WinningGroupId;

        /// <summary>
        /// Constructor that builds this message from a raw network message.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public FacebookShareWinMessage(Byte[] data) : base(data)
        {
            try
            {
                WinningGroupId = Convert.ToInt32(data[1]);
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }
    }
}
