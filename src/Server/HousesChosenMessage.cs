/*
 * Parses the chosen houses as byte pairs after the type byte, a position and a house id, both sent one
 * higher: bytes [type, 2, 5] map position 1 to house 4. An odd number of trailing bytes, or a repeated
 * position, throws and is reported as a format error.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class HousesChosenMessage : BaseMessage
	{
		public readonly Dictionary<int, int> Houses = new Dictionary<int, int>();

		public HousesChosenMessage(byte[] data) : base(data)
		{
			try
			{
				for (int i = 1; i < data.Length; i += 2)
				{
					Houses.Add(data[i] - 1, data[i + 1] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
