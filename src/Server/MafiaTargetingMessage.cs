/*
 * Reads what a faction member is targeting tonight, six bytes each sent as value plus one: the member's
 * role id, its position, the target's position, the targeting behavior, an extra info value and an
 * additional info value. The sixth byte may be left out, and then the additional info keeps -1 (which
 * could not be sent, as -1 plus one is the 0 that ends a frame). A missing byte among the first five is
 * reported as a format error.
 */
using System;

namespace Server
{
	public class MafiaTargetingMessage : BaseMessage
	{
		public readonly FactionTargetInfo TargetInfo = new FactionTargetInfo();

		public MafiaTargetingMessage(byte[] data) : base(data)
		{
			try
			{
				TargetInfo.Role = data[1] - 1;
				TargetInfo.Position = data[2] - 1;
				TargetInfo.Target = data[3] - 1;
				TargetInfo.TargetBehavior = data[4] - 1;
				TargetInfo.Info = data[5] - 1;
				if (data.Length > 6)
				{
					TargetInfo.AdditionalInfo = data[6] - 1;
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
