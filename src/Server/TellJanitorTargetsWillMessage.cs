/*
 * Reads the position of the janitor's target, sent as position plus one, and the target's last will as
 * text from the third byte to the end of the frame. A missing position byte is reported as a format
 * error.
 */
using System;

namespace Server
{
	public class TellJanitorTargetsWillMessage : BaseMessage
	{
		public readonly int Position;
		public readonly string Will;

		public TellJanitorTargetsWillMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				Will = BytesToString(data, 2);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
