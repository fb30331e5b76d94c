/*
 * Reads an award type byte and, only for types below 5, a town points figure from the following
 * text. Missing or non-numeric text leaves townpointsAwarded at 0.
 */
using System;

namespace Server
{
	public class ReferAFriendUpdateMessage : BaseMessage
	{
		public readonly int awardType;
		public readonly int townpointsAwarded;

		public ReferAFriendUpdateMessage(byte[] data) : base(data)
		{
			try
			{
				awardType = data[1];
				if (awardType < 5)
				{
					var s = BytesToString(data, 2);
					if (!String.IsNullOrEmpty(s))
					{
						int.TryParse(s, out townpointsAwarded);
					}
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
