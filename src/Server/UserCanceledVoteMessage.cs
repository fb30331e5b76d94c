/*
 * Reads a withdrawn vote: the voter's position, the position it had voted for and the number of votes
 * taken back, each sent as value plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class UserCanceledVoteMessage : BaseMessage
	{
		public readonly int SourcePosition;
		public readonly int TargetPosition;
		public readonly int VoteCount;

		public UserCanceledVoteMessage(byte[] data) : base(data)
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
