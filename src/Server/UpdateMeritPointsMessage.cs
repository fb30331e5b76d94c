/*
 * Reads the user's new merit point total from the decimal text after the type byte.
 */
using System;

namespace Server
{
	public class UpdateMeritPointsMessage : BaseMessage
	{
		public readonly int MeritPoints;

		public UpdateMeritPointsMessage(byte[] data) : base(data)
		{
			try
			{
				MeritPoints = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
