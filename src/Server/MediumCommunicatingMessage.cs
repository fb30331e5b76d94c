/*
 * Carries no payload; the message type alone tells that this dead player is talking to the living
 * medium.
 */
namespace Server
{
	public class MediumCommunicatingMessage : BaseMessage
	{
		public MediumCommunicatingMessage(byte[] data) : base(data)
		{
		}
	}
}
