/*
 * Parses the chosen pets as byte pairs after the type byte, a position and a pet id, both sent one
 * higher: bytes [type, 2, 5] map position 1 to pet 4. An odd number of trailing bytes, or a repeated
 * position, throws and is reported as a format error.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PetsChosenMessage : BaseMessage
	{
		public readonly Dictionary<int, int> Pets = new Dictionary<int, int>();

		public PetsChosenMessage(byte[] data) : base(data)
		{
			try
			{
				for (int i = 1; i < data.Length; i += 2)
				{
					Pets.Add(data[i] - 1, data[i + 1] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
