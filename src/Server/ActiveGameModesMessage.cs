/*
 * Parses the active game modes, where each payload character after the type byte is one mode id.
 * The text is re-encoded as ASCII and each byte is stored as it is, with no one subtracted.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Server
{
	/// <summary>
	/// Available game modes message.
	/// </summary>
	public class ActiveGameModesMessage : BaseMessage
	{
		public List<int> activeModes = new List<int>();

		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public ActiveGameModesMessage(Byte[] data) : base (data)
		{
			try
			{
				string payload = BytesToString(data, 1);

				//We want to take the raw ASCII literals from the payload not translate them to string!
				Byte[] payloadData = Encoding.ASCII.GetBytes(payload);

				for (int i = 0; i < payloadData.Length; i++)
				{
					activeModes.Add(Convert.ToInt32(payloadData[i]));
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
