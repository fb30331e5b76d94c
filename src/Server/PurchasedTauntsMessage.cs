/*
 * Reads comma-separated pairs joined by '*', keying each taunt by the first number with the second
 * as its value, so "4*1" gives {4:1}. A repeated key or a missing half throws.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedTauntsMessage : BaseMessage
	{
		public Dictionary<int, int> taunts = new Dictionary<int, int>();

		public PurchasedTauntsMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for (int i = 0; i < parts.Length; ++i)
                {
                    var tauntData = parts[i].Split('*');
                    taunts.Add(int.Parse(tauntData[0]), int.Parse(tauntData[1]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
