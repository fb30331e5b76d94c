/*
 * Converts the text after the type byte back to ASCII codes and treats each code minus one as a
 * role id, so code 10 becomes role 9.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Server
{
	public class RoleListMessage : BaseMessage
	{
		public readonly List<int> Roles = new List<int>();

		public RoleListMessage(byte[] data) : base(data)
		{
			try
			{
				byte[] ascArray = Encoding.ASCII.GetBytes(BytesToString(data, 1));
				foreach (var b in ascArray)
				{
					Roles.Add(b - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
