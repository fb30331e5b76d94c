/*
 * Turns the comma-separated numbers after the type byte into owned house ids, so "3,8" gives 3 and
 * 8; one bad number hands the message to ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedHousesMessage : BaseMessage
	{
		public List<int> houses = new List<int>();

        public PurchasedHousesMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for (int i = 0; i < parts.Length; ++i)
                {
                    houses.Add(int.Parse(parts[i]));
                }

            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
