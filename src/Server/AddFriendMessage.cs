/*
 * Parses one added friend from comma-separated text: name, numeric account id, then status and
 * mobile flag. The status and mobile flag are each taken from the code of their part's first
 * character, not parsed as digits.
 */
using System;

namespace Server
{
	/// <summary>
	/// Add friend server message.
	/// </summary>
	public class AddFriendMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public AddFriendMessage(Byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split(',');
				string name = parts[0];
				int accountId = int.Parse(parts[1]);
				// Convert.ToInt32 on a char returns its code, so a character with code 2 becomes
				// ActivityStatus value 2. An empty third part throws and is reported as a format
				// error.
				ActivityStatus status = (ActivityStatus) Convert.ToInt32(parts[2][0]);
				bool isMobile = GetBoolValue(Convert.ToByte(parts[3][0]));

				Friend = new Friend(name, accountId, status, isMobile);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public readonly Friend Friend;
	}
}
