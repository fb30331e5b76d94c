/*
 * Notice with no payload about the executioner's goal; the constructor only passes the raw bytes
 * to the base class.
 */
using System;

namespace Server
{
	/// <summary>
	/// Executioner completed goal message.
	/// </summary>
	public class ExecutionerCompletedGoalMessage : BaseMessage
	{
		public ExecutionerCompletedGoalMessage (Byte[] data) : base(data) 
		{
			//Nothing to do here, we just need to construct the object for list to be sent on for processing. 
		}
	}
}
