/*
 * Lists the other mafia members as byte pairs after the type byte, a position and a role id, both sent
 * one higher: bytes [type, 3, 8] give position 2 with role 7. The two arrays run in parallel. An odd
 * number of trailing bytes is reported as a format error.
 */
using System;

namespace Server
{
	public class OtherMafiaMessage : BaseMessage
	{
		public readonly int[] Positions;
		public readonly int[] Roles;

		public OtherMafiaMessage(byte[] data) : base(data)
		{
			try
			{
				if (data.Length % 2 == 0)
				{
					throw new FormatException("Odd number of bytes after the type byte");
				}
				int count = (data.Length - 1) / 2;
				Positions = new int[count];
				Roles = new int[count];
				for (int i = 0; i < count; i++)
				{
					Positions[i] = data[1 + i * 2] - 1;
					Roles[i] = data[2 + i * 2] - 1;
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
