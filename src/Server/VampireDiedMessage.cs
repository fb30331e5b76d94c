/*
 * Tells that a vampire died. An optional byte after the type byte holds the position of the youngest
 * vampire now, sent as position plus one; without it no vampire is the youngest any more.
 */
namespace Server
{
	public class VampireDiedMessage : BaseMessage
	{
		public readonly int? YoungestPosition;

		public VampireDiedMessage(byte[] data) : base(data)
		{
			if (data.Length > 1)
			{
				YoungestPosition = data[1] - 1;
			}
		}
	}
}
