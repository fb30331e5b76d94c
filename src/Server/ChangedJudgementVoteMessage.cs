/*
 * Reads the position whose judgement vote changed from the byte after the type byte, minus one, so
 * byte 5 gives position 4. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	/// <summary>
	/// Changed judgement vote message.
	/// </summary>
	public class ChangedJudgementVoteMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public ChangedJudgementVoteMessage(Byte[] data) : base(data)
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
