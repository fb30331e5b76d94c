/*
 * Reads the id of the scroll used up in the game from the decimal text after the type byte.
 */
using System;

namespace Server
{
	public class ScrollConsumedMessage : BaseMessage
	{
		public readonly int ScrollId;

		public ScrollConsumedMessage(byte[] data) : base(data)
		{
			try
			{
				ScrollId = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
