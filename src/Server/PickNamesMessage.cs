/*
 * Reads the id of the game mode that is starting from the byte after the type byte, sent as id plus
 * one; the players now pick their names. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class PickNamesMessage : BaseMessage
	{
		public readonly int GameMode;

		public PickNamesMessage(byte[] data) : base(data)
		{
			try
			{
				GameMode = data[1] - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
