/*
 * Carries no payload; the message type alone tells that the medium is talking to this dead player.
 */
namespace Server
{
	public class MediumTalkingToUsMessage : BaseMessage
	{
		public MediumTalkingToUsMessage(byte[] data) : base(data)
		{
		}
	}
}
