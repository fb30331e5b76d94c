/*
 * Reads the remaining voting time as a raw byte with no offset, so it ranges from 0 to 255
 * seconds.
 */
using System;

namespace Server
{
	public class StartVotingMessage : BaseMessage
	{
		public readonly int TimeRemainingSeconds;

		public StartVotingMessage(byte[] data) : base(data)
		{
			try
			{
				TimeRemainingSeconds = Convert.ToByte(data[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
