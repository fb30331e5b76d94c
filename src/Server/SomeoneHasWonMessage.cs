/*
 * Reads the winning faction as a raw byte and every later byte as a winning position minus one. A
 * two-byte message gives an empty position list.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class SomeoneHasWonMessage : BaseMessage
	{
		public readonly int WinningFaction;
		public readonly List<int> WinningPositions = new List<int>();

		public SomeoneHasWonMessage(byte[] data) : base(data)
		{
			try
			{
				// Skip the message type
				WinningFaction = data[1];
				for (int i = 2; i < data.Length; i++)
				{
					WinningPositions.Add(data[i] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
