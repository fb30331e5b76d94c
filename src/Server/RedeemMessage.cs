/*
 * Reads a redeem result from the second byte. Longer messages also carry an item type byte and, in
 * the text after it, an item id.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class RedeemMessage : BaseMessage
	{
		public readonly RedeemResult Result;
		public readonly int ItemType;
		public readonly int ItemId;
		public readonly List<string> AdditionalValues;

		public RedeemMessage(byte[] data) : base(data)
		{
			try
			{
				Result = (RedeemResult)data[1];

				// if we have more data
				if (data.Length > 2)
				{
					ItemType = data[2];

					var s = BytesToString(data, 3);
					var parts = s.Split(',');

					// Only the first comma field is used; a message of two bytes or fewer leaves
					// ItemType and ItemId at 0.
					ItemId = Int32.Parse(parts[0]);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
