/*
 * Reads a chat line: the speaker's position plus one, the source plus one (the speaker's position
 * again for a player's line, otherwise the number of a CHAT_SOURCE_ string), then the UTF-8 text.
 */
using System;

namespace Server
{
	public class ChatBoxMessage : BaseMessage
	{
		public readonly int Position;
		public readonly int Source;
		public readonly string Text;

		public ChatBoxMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				Source = data[2] - 1;
				Text = BytesToString(data, 3);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
