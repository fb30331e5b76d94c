namespace Server
{
	/// <summary>
	/// Accept ranked popup message.
	/// </summary>
	public class AcceptRankedPopupMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from a raw network message.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
		/// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public AcceptRankedPopupMessage(byte[] data) : base(data)
		{
			//Nothing to do here, we just need to construct the object for a lobby popup change message to be sent on for processing. 
		}
	}
}
