/*
 * Turns the comma-separated numbers after the type byte into owned pet ids, so "1,6" gives 1 and
 * 6; one bad number hands the message to ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedPetsMessage : BaseMessage
	{
		public List<int> pets = new List<int>();
        
        public PurchasedPetsMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for (int i = 0; i < parts.Length; ++i)
                {
                    pets.Add(int.Parse(parts[i]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
