/*
 * Reads the login result (a LoginStatus), stored plus one in the byte after the type byte.
 */
using System;

namespace Server
{
	public class LoginResultMessage : BaseMessage
	{
		public readonly LoginStatus Status;

		public LoginResultMessage(byte[] data) : base(data)
		{
			try
			{
				Status = (LoginStatus)(data[1] - 1);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
