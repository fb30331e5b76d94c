/*
 * Lists the other vampires as byte pairs after the type byte: a position, sent as position plus one,
 * and a flag byte that is 2 for the youngest vampire (1 otherwise). Bytes [type, 3, 1, 5, 2] give
 * position 2, then position 4 as the youngest. An odd number of trailing bytes is reported as a format
 * error.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class OtherVampiresMessage : BaseMessage
	{
		public class Vampire
		{
			public int Position;
			public bool IsYoungest;
		}

		public readonly List<Vampire> Vampires = new List<Vampire>();

		public OtherVampiresMessage(byte[] data) : base(data)
		{
			try
			{
				for (int i = 1; i < data.Length; i += 2)
				{
					Vampires.Add(new Vampire { Position = data[i] - 1, IsYoungest = GetBoolValue(data[i + 1]) });
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
