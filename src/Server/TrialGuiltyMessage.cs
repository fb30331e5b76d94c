/*
 * Reads the counts of a trial that ended guilty: innocent votes, then guilty votes, each sent as count
 * plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class TrialGuiltyMessage : BaseMessage
	{
		public readonly int InnocentVoteCount;
		public readonly int GuiltyVoteCount;

		public TrialGuiltyMessage(byte[] data) : base(data)
		{
			try
			{
				InnocentVoteCount = data[1] - 1;
				GuiltyVoteCount = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
