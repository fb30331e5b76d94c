/*
 * Turns the comma-separated numbers after the type byte into owned background ids in sent order. A
 * non-numeric or empty part makes int.Parse throw, which hands the message to
 * ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedBackgroundsMessage : BaseMessage
	{
		public List<int> backgrounds = new List<int>();

        public PurchasedBackgroundsMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
                var parts = s.Split(',');
                for(int i = 0; i < parts.Length; ++i)
                {
                    backgrounds.Add(int.Parse(parts[i]));
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
