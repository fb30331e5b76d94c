/*
 * Reads a moderator's answer from the text after the type byte, split on '*' in this order:
 * message id, username, developer-mode-only, message, success, account id, town points, ELO,
 * suspensions, user level, Steam id, on. Flags are "1" for true; numbers are decimal. Fields past
 * the end of the text keep their defaults.
 */
using System;

namespace Server
{
	public class ModeratorMessage : BaseMessage
	{
		public readonly ModeratorMessageInfo MessageInfo = new ModeratorMessageInfo();

		public ModeratorMessage(byte[] data) : base(data)
		{
			try
			{
				string[] parts = BytesToString(data, 1).Split('*');
				MessageInfo.MessageId = int.Parse(parts[0]);
				if (parts.Length > 1) MessageInfo.Username = parts[1];
				if (parts.Length > 2) MessageInfo.IsDeveloperModeOnly = parts[2] == "1";
				if (parts.Length > 3) MessageInfo.Message = parts[3];
				if (parts.Length > 4) MessageInfo.IsSuccess = parts[4] == "1";
				if (parts.Length > 5) MessageInfo.AccountId = int.Parse(parts[5]);
				if (parts.Length > 6) MessageInfo.TownPoints = int.Parse(parts[6]);
				if (parts.Length > 7) MessageInfo.ELO = int.Parse(parts[7]);
				if (parts.Length > 8) MessageInfo.Suspensions = int.Parse(parts[8]);
				if (parts.Length > 9) MessageInfo.UserLevel = int.Parse(parts[9]);
				if (parts.Length > 10) MessageInfo.SteamId = int.Parse(parts[10]);
				if (parts.Length > 11) MessageInfo.IsOn = parts[11] == "1";
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
