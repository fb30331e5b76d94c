/*
 * Reads the user's new town point total from the decimal text after the type byte.
 */
using System;

namespace Server
{
	public class UpdateTownPointsMessage : BaseMessage
	{
		public readonly int TownPoints;

		public UpdateTownPointsMessage(byte[] data) : base(data)
		{
			try
			{
				TownPoints = int.Parse(BytesToString(data, 1));
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
