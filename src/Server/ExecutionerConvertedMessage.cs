/*
 * Notice with no payload about the executioner's conversion; constructing it from the raw bytes is
 * all that happens.
 */
using System;

namespace Server
{
	/// <summary>
	/// Executioner converted message.
	/// </summary>
	public class ExecutionerConvertedMessage : BaseMessage
	{
		public ExecutionerConvertedMessage (Byte[] data) : base(data) 
		{
			//Nothing to do here, we just need to construct the object for list to be sent on for processing. 
		}
	}
}
