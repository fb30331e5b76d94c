/*
 * Reads a dead player's last will: the position, sent as position plus one, a flag byte that is 2 when
 * there is a will (1 otherwise), then the will as text from the fourth byte to the end of the frame. A
 * missing byte before the text is reported as a format error.
 */
using System;

namespace Server
{
	public class TellLastWillMessage : BaseMessage
	{
		public readonly int Position;
		public readonly bool HasLastWill;
		public readonly string WillText;

		public TellLastWillMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				HasLastWill = GetBoolValue(data[2]);
				WillText = BytesToString(data, 3);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
