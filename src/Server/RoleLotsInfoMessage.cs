/*
 * Parses role lot entries separated by '*', each holding three comma-separated integers passed in
 * order to RoleLotInfo, so "2,1,3*5,0,1" gives two entries. A short entry hands the message to
 * ThrowNetworkMessageFormatException.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class RoleLotsInfoMessage : BaseMessage
	{
		public readonly List<RoleLotInfo> RoleLots = new List<RoleLotInfo>();

		public RoleLotsInfoMessage(byte[] data) : base(data)
		{
			try
			{
				string[] rolePositions = BytesToString(data, 1).Split('*');
				foreach (var rolePosition in rolePositions)
				{
					var parts = rolePosition.Split(',');

					var roleIndex = Int32.Parse(parts[0]);
					RoleLots.Add(new RoleLotInfo(roleIndex,
						Convert.ToInt32(parts[1]), Convert.ToInt32(parts[2])));
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
