/*
 * Notice with no payload about the executioner's promotion; constructing it from the raw bytes is
 * all that happens.
 */
using System;

namespace Server
{
	/// <summary>
	/// Executioner promoted message.
	/// </summary>
	public class ExecutionerPromotedMessage : BaseMessage
	{
		public ExecutionerPromotedMessage (Byte[] data) : base(data) 
		{
			//Nothing to do here, we just need to construct the object for list to be sent on for processing. 
		}
	}
}
