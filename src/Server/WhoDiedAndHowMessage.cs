/*
 * Reads a death: the dead player's position and role id, each sent as value plus one, a flag byte that
 * is 2 when the player was lynched (1 otherwise), then every later byte as the id of a killer, sent as
 * id plus one. Bytes [type, 3, 5, 1, 2, 7] give position 2, role 4, not lynched, killers 1 and 6. A
 * missing byte before the killers is reported as a format error.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class WhoDiedAndHowMessage : BaseMessage
	{
		public readonly int Position;
		public readonly int Role;
		public readonly bool WasLynched;
		public readonly List<int> How = new List<int>();

		public WhoDiedAndHowMessage(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				Role = data[2] - 1;
				WasLynched = GetBoolValue(data[3]);
				for (int i = 4; i < data.Length; i++)
				{
					How.Add(data[i] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
