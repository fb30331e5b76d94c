/*
 * Turns the comma-separated numbers after the type byte into owned death animation ids in sent
 * order. A non-numeric or empty part makes int.Parse throw, which hands the message to
 * ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedDeathAnimationsMessage : BaseMessage
	{
		public List<int> deathAnimations = new List<int>();

        public PurchasedDeathAnimationsMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for(int i = 0; i < parts.Length; ++i)
                {
                    deathAnimations.Add(int.Parse(parts[i]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
