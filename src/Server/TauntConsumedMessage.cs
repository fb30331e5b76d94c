/*
 * Reads the id of the taunt used up in the game from the decimal text after the type byte.
 */
using System;

namespace Server
{
	public class TauntConsumedMessage : BaseMessage
	{
		public readonly int TauntId;

		public TauntConsumedMessage(byte[] data) : base(data)
		{
			try
			{
				TauntId = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
