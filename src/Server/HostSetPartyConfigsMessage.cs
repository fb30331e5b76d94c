/*
 * Reads the party configuration the host set: brand, game mode and result, each stored plus one in
 * the three bytes after the type byte.
 */
using System;

namespace Server
{
	public class HostSetPartyConfigsMessage : BaseMessage
	{
		public readonly int Brand;
		public readonly int GameMode;
		public readonly int Result;

		public HostSetPartyConfigsMessage(byte[] data) : base(data)
		{
			try
			{
				Brand = data[1] - 1;
				GameMode = data[2] - 1;
				Result = data[3] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
