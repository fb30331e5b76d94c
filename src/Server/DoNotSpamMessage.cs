using System;

namespace Server
{
	/// <summary>
	/// Do not spam message.
	/// </summary>
	public class DoNotSpamMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public DoNotSpamMessage(Byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for the message to be sent on for processing. 
		}
	}
}
