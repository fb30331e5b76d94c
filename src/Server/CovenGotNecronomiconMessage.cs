/*
 * Reads who holds the coven's book: a flag byte that is 2 when the coven gets it for the first time
 * (1 when it passes on), the position of the new holder, then the position of the one who lost it, both
 * sent as position plus one; the last byte is still sent on a first possession, where it is not read by
 * the game. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class CovenGotNecronomiconMessage : BaseMessage
	{
		public readonly bool IsFirstPossession;
		public readonly int GainedPosition;
		public readonly int LostPosition;

		public CovenGotNecronomiconMessage(byte[] data) : base(data)
		{
			try
			{
				IsFirstPossession = GetBoolValue(data[1]);
				GainedPosition = data[2] - 1;
				LostPosition = data[3] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
