/*
 * Reads a promotion offered to the user from the comma-separated text after the type byte:
 * promotion id, promotion instance id, product id, discount (a decimal fraction with a point, such
 * as 0.25) and duration in seconds.
 */
using System;
using System.Globalization;

namespace Server
{
	public class PresentPromotionMessage : BaseMessage
	{
		public readonly int PromotionId;
		public readonly int PromotionInstanceId;
		public readonly string ProductId;
		public readonly float Discount;
		public readonly int DurationSeconds;

		public PresentPromotionMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split(',');
				PromotionId = int.Parse(parts[0]);
				PromotionInstanceId = int.Parse(parts[1]);
				ProductId = parts[2];
				Discount = float.Parse(parts[3], CultureInfo.InvariantCulture);
				DurationSeconds = int.Parse(parts[4]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
