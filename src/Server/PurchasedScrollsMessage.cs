/*
 * Reads comma-separated pairs joined by '*', keying each scroll by the first number with the
 * second as its value, so "3*2,7*1" gives {3:2, 7:1}. A repeated key makes Dictionary.Add throw.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedScrollsMessage : BaseMessage
	{
		public Dictionary<int, int> scrolls = new Dictionary<int, int>();

		public PurchasedScrollsMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for (int i = 0; i < parts.Length; ++i)
                {
                    var scrollData = parts[i].Split('*');
                    scrolls.Add(int.Parse(scrollData[0]), int.Parse(scrollData[1]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
