/*
 * Reads the position whose identity the disguiser took from the byte after the type byte, minus
 * one, so byte 2 gives position 1. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	/// <summary>
	/// Disguiser stole your identity.
	/// </summary>
	public class DisguiserStoleYourIdentityMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public DisguiserStoleYourIdentityMessage(Byte[] data) : base(data)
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
