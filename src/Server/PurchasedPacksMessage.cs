/*
 * Turns the comma-separated numbers after the type byte into owned pack ids; one bad number hands
 * the message to ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PurchasedPacksMessage : BaseMessage
	{
		public readonly List<int> packs = new List<int>();

		public PurchasedPacksMessage(byte[] data) : base(data)
		{
			try
			{
				var s = BytesToString(data, 1);
				var parts = s.Split(',');
				for (int i = 0; i < parts.Length; ++i)
				{
					packs.Add(int.Parse(parts[i]));
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
