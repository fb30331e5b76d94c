/*
 * Reads the party lobby type from the byte after the type byte. Unlike most messages here the
 * value is kept as sent, with no one subtracted, so byte 2 gives lobbyType 2. A missing byte is
 * reported as a format error.
 */
using System;

namespace Server
{
    /// <summary>
    /// Create party lobby Message.
    /// </summary>
    public class CreatePartyLobbyMessage : BaseMessage
    {
        public int lobbyType;
        /// <summary>
        /// Constructor that builds this message from raw message data.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public CreatePartyLobbyMessage(Byte[] data) : base(data)
        {
            try
            {
                lobbyType = data[1];
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }
    }
}
