/*
 * Reads whether the user must pick a new name from the flag byte after the type byte (1 false,
 * 2 true).
 */
using System;

namespace Server
{
	public class NameChangeRequiredMessage : BaseMessage
	{
		public readonly bool NameChangeRequired;

		public NameChangeRequiredMessage(byte[] data) : base(data)
		{
			try
			{
				NameChangeRequired = GetBoolValue(data[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
