/*
 * Reads whether the asked name is free from the flag byte after the type byte (1 false, 2 true).
 */
using System;

namespace Server
{
	public class CheckUsernameResultMessage : BaseMessage
	{
		public readonly bool IsAvailable;

		public CheckUsernameResultMessage(byte[] data) : base(data)
		{
			try
			{
				IsAvailable = GetBoolValue(data[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
