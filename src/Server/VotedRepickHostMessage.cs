/*
 * Reads how many more repick votes are needed, stored plus one in the byte after the type
 * byte.
 */
using System;

namespace Server
{
	public class VotedRepickHostMessage : BaseMessage
	{
		public readonly int VotesNeeded;

		public VotedRepickHostMessage(byte[] data) : base(data)
		{
			try
			{
				VotesNeeded = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
