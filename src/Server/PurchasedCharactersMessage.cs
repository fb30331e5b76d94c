/*
 * Turns the comma-separated numbers after the type byte into owned character ids, so "2,4" gives 2
 * and 4; one bad number hands the message to ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedCharactersMessage : BaseMessage
	{
		public List<int> characters = new List<int>();

        public PurchasedCharactersMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for (int i = 0; i < parts.Length; ++i)
                {
                    characters.Add(int.Parse(parts[i]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
