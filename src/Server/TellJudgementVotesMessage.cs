/*
 * Reads how one player voted in the judgement: the position, sent as position plus one, then the vote
 * as a raw byte (never 0). A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class TellJudgementVotesMessage : BaseMessage
	{
		public readonly int Position;
		public readonly int Vote;

		public TellJudgementVotesMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				Vote = data[2];
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
