/*
 * Splits the text after the type byte on '*' into a username and three integers, so
 * "name*100*20*0" gives TownPoints 100, MeritPoints 20 and ExtraValue 0.
 */
using System;

namespace Server
{
	public class UserInformationMessage : BaseMessage
	{
		public readonly string Username;
		public readonly int TownPoints;
		public readonly int MeritPoints;
		public readonly int ExtraValue;

		public UserInformationMessage(byte[] data) : base(data)
		{
			try
			{
				string[] userData = BytesToString(data, 1).Split('*');
				Username = userData[0];
				TownPoints = int.Parse(userData[1]);
				MeritPoints = int.Parse(userData[2]);
				ExtraValue = int.Parse(userData[3]);
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
