/*
 * Notice with no payload; building it from the raw bytes is all that happens.
 */
using System;

namespace Server
{
	public class CancelStartMessage : BaseMessage
	{
		public CancelStartMessage(Byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for the message to be sent on for processing. 
		}
	}
}
