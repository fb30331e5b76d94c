/*
 * Turns the comma-separated numbers after the type byte into owned account item ids, so "1,5,9"
 * gives 1, 5 and 9; one bad number hands the whole message to ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedAccountItemsMessage : BaseMessage
	{
		public List<int> items = new List<int>();

        public PurchasedAccountItemsMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for (int i = 0; i < parts.Length; ++i)
                {
                    items.Add(int.Parse(parts[i]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
