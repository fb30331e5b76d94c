/*
 * Reads a system text to show in the game chat, from the byte after the type byte to the end of the
 * frame. A type-only message yields an empty text.
 */
namespace Server
{
	public class IdentifyMessage : BaseMessage
	{
		public readonly string Message;

		public IdentifyMessage(byte[] data) : base(data)
		{
			Message = BytesToString(data, 1);
		}
	}
}
