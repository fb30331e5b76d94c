/*
 * Collects every byte after the type byte as a dead position, each sent as position plus one. A
 * type-only message yields an empty list.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class StartDayTransitionMessage : BaseMessage
	{
		public readonly List<int> DeadPositions = new List<int>();

		public StartDayTransitionMessage(byte[] data) : base(data)
		{
			try
			{
				// first is message type
				for (int i = 1; i < data.Length; i++)
				{
					DeadPositions.Add(data[i] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
