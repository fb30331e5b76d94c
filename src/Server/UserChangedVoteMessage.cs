/*
 * Reads a changed vote: the voter's position, the position it voted for before, the position it votes
 * for now and the number of votes that move, each sent as value plus one. A missing byte is reported
 * as a format error.
 */
using System;

namespace Server
{
	public class UserChangedVoteMessage : BaseMessage
	{
		public readonly int SourcePosition;
		public readonly int PreviousTargetPosition;
		public readonly int TargetPosition;
		public readonly int VoteCount;

		public UserChangedVoteMessage(byte[] data) : base(data)
		{
			try
			{
				SourcePosition = data[1] - 1;
				PreviousTargetPosition = data[2] - 1;
				TargetPosition = data[3] - 1;
				VoteCount = data[4] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
