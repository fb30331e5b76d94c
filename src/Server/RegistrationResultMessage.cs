/*
 * Reads the registration result (a RegistrationStatus), stored plus one in the byte after the
 * type byte.
 */
using System;

namespace Server
{
	public class RegistrationResultMessage : BaseMessage
	{
		public readonly RegistrationStatus Status;

		public RegistrationResultMessage(byte[] data) : base(data)
		{
			try
			{
				Status = (RegistrationStatus)(data[1] - 1);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
