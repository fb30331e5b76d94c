/*
 * Reads a system notice: the UTF-8 text after the type byte.
 */
using System;

namespace Server
{
	public class SystemMessage : BaseMessage
	{
		public readonly string Message;

		public SystemMessage(byte[] data) : base(data)
		{
			try
			{
				Message = BytesToString(data, 1);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
