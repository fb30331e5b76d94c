/*
 * Collects every byte after the type byte as the position of a player who did not vote innocent on the
 * lynched jester, each sent as position plus one. A type-only message yields an empty list.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class JesterCompletedGoalMessage : BaseMessage
	{
		public readonly List<int> GuiltyVotePositions = new List<int>();

		public JesterCompletedGoalMessage(byte[] data) : base(data)
		{
			try
			{
				for (int i = 1; i < data.Length; i++)
				{
					GuiltyVotePositions.Add(data[i] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
