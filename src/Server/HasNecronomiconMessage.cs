/*
 * Reads the coven's book: a flag byte that is 2 when the player holds it (1 otherwise), then the number
 * of nights until the coven gets it, sent as count plus one. A missing byte is reported as a format
 * error.
 */
using System;

namespace Server
{
	public class HasNecronomiconMessage : BaseMessage
	{
		public readonly bool HasNecronomicon;
		public readonly int NightsUntilNecronomicon;

		public HasNecronomiconMessage(byte[] data) : base(data)
		{
			try
			{
				HasNecronomicon = GetBoolValue(data[1]);
				NightsUntilNecronomicon = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
