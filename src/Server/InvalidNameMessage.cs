/*
 * Reads why the name a player asked for was refused, a reason code sent as code plus one in the byte
 * after the type byte. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class InvalidNameMessage : BaseMessage
	{
		public readonly int Reason;

		public InvalidNameMessage(byte[] data) : base(data)
		{
			try
			{
				Reason = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
