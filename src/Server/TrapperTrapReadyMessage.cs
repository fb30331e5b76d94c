/*
 * Reads the state of the trapper's trap from the raw byte after the type byte: 1 building, 2 ready,
 * 3 set. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	public class TrapperTrapReadyMessage : BaseMessage
	{
		public readonly TrapStatus Status;

		public TrapperTrapReadyMessage(byte[] data) : base(data)
		{
			try
			{
				Status = (TrapStatus)data[1];
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
