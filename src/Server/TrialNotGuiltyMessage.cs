/*
 * Reads the counts of a trial that did not end guilty: innocent votes, then guilty votes, each sent as
 * count plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class TrialNotGuiltyMessage : BaseMessage
	{
		public readonly int InnocentVoteCount;
		public readonly int GuiltyVoteCount;

		public TrialNotGuiltyMessage(byte[] data) : base(data)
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
