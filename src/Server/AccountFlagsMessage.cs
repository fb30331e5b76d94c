/*
 * Turns the account-ownership byte into a UserAccountFlags object. Any failure, such as a missing
 * byte, is rethrown through ThrowNetworkMessageFormatException.
 */
using System;

namespace Server
{
	/// <summary>
	/// Account flags message.
	/// </summary>
	public class AccountFlagsMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public AccountFlagsMessage(Byte[] data) : base(data)
		{
			try
			{
				// Subtracting one gives the bit field: byte 6 gives 5 (bits 1 and 4), which sets
				// OwnsSteam and OwnsWebPremium. A 0 byte gives -1, which sets every flag.
				int parsedValue = Convert.ToInt32(data[1]) - 1;

				bool ownsSteam = (parsedValue & 1) > 0;
				bool ownsCoven = (parsedValue & 2) > 0;
				bool ownsWebPremium = (parsedValue & 4) > 0;
				bool ownsMobilePremium = (parsedValue & 8) > 0;

				//Just collapse them in to an object for convenience
				flags.OwnsSteam = ownsSteam;
				flags.OwnsCoven = ownsCoven;
				flags.OwnsWebPremium = ownsWebPremium;
				flags.OwnsMobilePremium = ownsMobilePremium;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public UserAccountFlags flags = new UserAccountFlags();
	}
}
