/*
 * Reads the position involved in a disguiser identity change from the byte after the type byte,
 * minus one, so byte 7 gives position 6. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	/// <summary>
	/// Disguiser changed identity message.
	/// </summary>
	public class DisguiserChangedIdentityMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public DisguiserChangedIdentityMessage(Byte[] data) : base(data)
		{
			try
			{
				Position = Convert.ToInt32(data[1]) - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public readonly int Position;
	}
}
