/*
 * Parses chosen characters as byte pairs after the type byte, with both values sent one higher:
 * bytes [type, 2, 5] map position 1 to character 4. An odd number of trailing bytes, or a repeated
 * position, throws and is reported as a format error.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	/// <summary>
	/// Character chosen message.
	/// </summary>
	public class CharactersChosenMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public CharactersChosenMessage(Byte[] data) : base(data)
		{
			//We need to parse this into user character pairs
			try 
			{
				for (int i = 1; i < data.Length; i += 2)
				{
					Characters.Add(data[i] - 1, data[i+1] - 1);
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public readonly Dictionary<int, int> Characters = new Dictionary<int, int>();
	}
}
