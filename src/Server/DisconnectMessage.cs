/*
 * Reads why the server is closing the connection, stored plus one in the byte after the type
 * byte; reason 0 is the generic one.
 */
using System;

namespace Server
{
	public class DisconnectMessage : BaseMessage
	{
		public readonly int Reason;

		public DisconnectMessage(byte[] data) : base(data)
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
