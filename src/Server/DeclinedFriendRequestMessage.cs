using System;

namespace Server
{
	/// <summary>
	/// User has declined your friend request server message
	/// </summary>
	public class DeclinedFriendRequestMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from a raw network message.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public DeclinedFriendRequestMessage(Byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for the message to be sent on for processing. 
		}
	}
}
