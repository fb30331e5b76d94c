/*
 * Reads a chat line of the end-game screen: the writer's position, sent as position plus one, then the
 * text from the third byte to the end of the frame. A missing position byte is reported as a format
 * error.
 */
using System;

namespace Server
{
	public class AfterGameScreenChatMessage : BaseMessage
	{
		public readonly int Position;
		public readonly string Message;

		public AfterGameScreenChatMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				Message = BytesToString(data, 2);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
