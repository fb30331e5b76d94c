/*
 * Reads the result of a name change (NameChangeResultCode, 1 to 3) as sent in the byte after the
 * type byte.
 */
using System;

namespace Server
{
	public class NameChangeResultMessage : BaseMessage
	{
		public readonly NameChangeResultCode Result;

		public NameChangeResultMessage(byte[] data) : base(data)
		{
			try
			{
				Result = (NameChangeResultCode)data[1];
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
