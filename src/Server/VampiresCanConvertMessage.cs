/*
 * Reads whether the vampires may bite tonight from the flag byte after the type byte: 2 for yes, 1 for
 * no. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class VampiresCanConvertMessage : BaseMessage
	{
		public readonly bool CanConvert;

		public VampiresCanConvertMessage(byte[] data) : base(data)
		{
			try
			{
				CanConvert = GetBoolValue(data[1]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
