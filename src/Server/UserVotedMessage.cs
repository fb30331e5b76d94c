/*
 * Reads a vote: the voter's position, the position voted for and the number of votes it carries, each
 * sent as value plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class UserVotedMessage : BaseMessage
	{
		public readonly int SourcePosition;
		public readonly int TargetPosition;
		public readonly int VoteCount;

		public UserVotedMessage(byte[] data) : base(data)
		{
			try
			{
				SourcePosition = data[1] - 1;
				TargetPosition = data[2] - 1;
				VoteCount = data[3] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
