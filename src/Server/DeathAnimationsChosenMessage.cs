/*
 * Parses chosen death animations as character pairs after the type byte. The text is re-encoded as
 * ASCII, and each pair of codes, both minus one, maps a position to an animation.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Server
{
	/// <summary>
	/// Death animations chosen message.
	/// </summary>
	public class DeathAnimationsChosenMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public DeathAnimationsChosenMessage(Byte[] data) : base(data)
		{
			try
			{
				string payload = BytesToString(data, 1);

				//We want to take the raw ASCII literals from the payload not translate them to string!
				Byte[] payloadData = Encoding.ASCII.GetBytes(payload);

				//We need to parse this into user deathAnimation pairs
				for (int i = 0; i < payloadData.Length; i += 2)
				{
					// Codes 3 and 6 map position 2 to animation 5. An odd-length payload or a
					// repeated position throws and is reported as a format error.
					DeathAnimations.Add(Convert.ToInt32(payloadData[i]) - 1, Convert.ToInt32(payloadData[i+1]) - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public readonly Dictionary<int, int> DeathAnimations = new Dictionary<int, int>();
	}
}
