/*
 * Reads the start of a ranked queue: whether it is a requeue, stored plus one in the byte after the
 * type byte (0 no, 1 yes), then the seconds until the queue starts as decimal text.
 */
using System;

namespace Server
{
	public class StartRankedQueueMessage : BaseMessage
	{
		public readonly int IsRequeue;
		public readonly int SecondsUntilQueue;

		public StartRankedQueueMessage(byte[] data) : base(data)
		{
			try
			{
				IsRequeue = data[1] - 1;
				SecondsUntilQueue = int.Parse(BytesToString(data, 2));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
