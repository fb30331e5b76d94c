/*
 * Reads the position of a player who cast a judgement vote, sent as position plus one; the vote itself
 * stays secret until the trial ends. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class JudgementVotedMessage : BaseMessage
	{
		public readonly int Position;

		public JudgementVotedMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
