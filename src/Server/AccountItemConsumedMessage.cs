/*
 * Parses a notice that some quantity of an owned account item was used up. The text that
 * BytesToString reads from index 1 is split on commas into item id, quantity consumed and quantity
 * remaining. A missing part or non-numeric text is reported as a format error.
 */
using System;

namespace Server
{
    /// <summary>
    /// Message telling users the quantity of a playable item they own has been consumed.
    /// </summary>
    public class AccountItemConsumedMessage : BaseMessage
    {
        /// <summary>
        /// Constructor that builds this message from raw message data.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public AccountItemConsumedMessage(Byte[] data) : base(data)
        {
            try
            {
                // For text "12,1,3" the fields become 12, 1 and 3. Any parts after the third are
                // ignored.
                string[] parts = BytesToString(data, 1).Split(',');
                AccountItemId = int.Parse(parts[0]);
                QuantityConsumed = int.Parse(parts[1]);
                QuantityRemaining = int.Parse(parts[2]);
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }

        public readonly int AccountItemId;
        public readonly int QuantityConsumed;
        public readonly int QuantityRemaining;
    }
}
