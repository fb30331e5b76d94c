using System;

namespace Server {
	/// <summary>
	/// Being jailed message.
	/// </summary>
	public class BeingJailedMessage : BaseMessage {
		/// <summary>
		/// Constructor that builds this message from a raw network message.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
	public BeingJailedMessage(Byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for list to be sent on for processing. 
		}
	}
}
