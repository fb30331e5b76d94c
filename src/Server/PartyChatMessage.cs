/*
 * Reads a party chat line from the text after the type byte: "sender*text". Only the first '*'
 * splits, so the text may hold more of them.
 */
using System;

namespace Server
{
	public class PartyChatMessage : BaseMessage
	{
		public readonly string From;
		public readonly string Message;

		public PartyChatMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split(new[] { '*' }, 2);
				From = parts[0];
				Message = parts[1];
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
