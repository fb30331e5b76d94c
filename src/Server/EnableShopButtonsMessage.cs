using System;

namespace Server
{
	/// <summary>
	/// Enable shop buttons message.
	/// </summary>
	public class EnableShopButtonsMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from a raw network message.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public EnableShopButtonsMessage(Byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for this message to be sent on for processing. 
		}
	}
}
