/*
 * Carries no payload; the message type alone marks the start of judgement.
 */
namespace Server
{
	public class StartJudgementMessage : BaseMessage
	{
		public StartJudgementMessage(byte[] data) : base(data)
		{
		}
	}
}
