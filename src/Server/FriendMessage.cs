/*
 * Parses a friend chat message from text split on '*': account id, a self-message flag that is
 * true only for "1", then the message text. Timestamp is the client's local time when the message
 * is parsed, not a value from the payload. Any '*' inside the chat text cuts it short, so only the
 * text before it is kept.
 */
using System;

namespace Server
{
    /// <summary>
    /// Friend message server message.
    /// </summary>
    public class FriendMessage : BaseMessage
    {
        public readonly int AccountId;
        public readonly string Message;
		public readonly bool IsSelfMessage;
		public readonly DateTime Timestamp;

        /// <summary>
        /// Constructor that builds this message from a raw network message.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public FriendMessage(Byte[] data) : base(data)
        {
            try
            {
                string[] parts = BytesToString(data, 1).Split('*');
                AccountId = Int32.Parse(parts[0]);
				IsSelfMessage = Int32.Parse(parts[1]) == 1;
                Message = parts[2];
				Timestamp = DateTime.Now;
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }
    }
}
