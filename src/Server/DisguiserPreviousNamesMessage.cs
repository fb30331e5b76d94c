using System;

namespace Server {
	/// <summary>
	/// Disguiser previous names message.
	/// </summary>
	public class DisguiserPreviousNamesMessage : BaseMessage {
		/// <summary>
		/// Constructor that builds this message from a raw network message.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public DisguiserPreviousNamesMessage(Byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for the message to be sent on for processing. 
		}
	}
}
