/*
 * Reads an ability type from the second byte and every later byte as a position sent as position
 * plus one, so byte 4 gives position 3.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class PsychicNightAbilityMessage : BaseMessage
	{
		public readonly int Type;
		public readonly List<int> Positions;

		public PsychicNightAbilityMessage(byte[] data) : base(data)
		{
			try
			{
				Type = data[1];
				Positions = new List<int>(data.Length - 2);
				for (int i = 2; i < data.Length; ++i)
				{
					Positions.Add(data[i] - 1);
				}
			}
			catch (Exception ex)
			{
				ThrowNetworkMessageFormatException(ex);
			}
		}
	}
}
