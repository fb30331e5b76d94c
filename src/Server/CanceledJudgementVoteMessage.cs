/*
 * Reads the position whose judgement vote was canceled from the byte after the type byte, minus
 * one, so byte 1 gives position 0. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	/// <summary>
	/// Canceled judgement vote message.
	/// </summary>
	public class CanceledJudgementVoteMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public CanceledJudgementVoteMessage(Byte[] data) : base(data)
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
