/*
 * Reads a taunt that was played: the taunt id, then the position of the player it was played on, each
 * sent as value plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class TauntActivatedMessage : BaseMessage
	{
		public readonly int TauntId;
		public readonly int Position;

		public TauntActivatedMessage(byte[] data) : base(data)
		{
			try
			{
				TauntId = data[1] - 1;
				Position = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
