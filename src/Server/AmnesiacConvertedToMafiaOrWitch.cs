/*
 * Reads the position of an amnesiac who joined the faction, then its new role id, each sent as value
 * plus one. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class AmnesiacConvertedToMafiaOrWitch : BaseMessage
	{
		public readonly int Position;
		public readonly int RoleId;

		public AmnesiacConvertedToMafiaOrWitch(byte[] data) : base(data)
		{
			try
			{
				Position = data[1] - 1;
				RoleId = data[2] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
