/*
 * Reads how many kills the juggernaut has made, sent as count plus one in the byte after the type
 * byte. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class JuggernautKillsMessage : BaseMessage
	{
		public readonly int Kills;

		public JuggernautKillsMessage(byte[] data) : base(data)
		{
			try
			{
				Kills = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
