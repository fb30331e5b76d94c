/*
 * Parses the active special events: records are separated by '*' and fields by ','. A record with
 * exactly four fields becomes a SpecialEvent built from an int, a string and two ints. Records
 * with any other field count, including an empty one, are skipped. A non-numeric field in a
 * four-field record fails the whole message.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	/// <summary>
	/// Active special events message.
	/// </summary>
	public class ActiveSpecialEventsMessage : BaseMessage
	{
		public List<SpecialEvent> specialEvents = new List<SpecialEvent>();

		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public ActiveSpecialEventsMessage(Byte[] data) : base (data)
		{
			try
			{
				specialEvents.Clear();
				string[] allData = BytesToString(data, 1).Split('*');
				for (int i = 0; i < allData.Length; i++)
				{
					string[] data_blob = allData[i].Split(',');

					if (data_blob.Length == 4)
					{
						specialEvents.Add(new SpecialEvent(
							int.Parse(data_blob[0]),
							data_blob[1],
							int.Parse(data_blob[2]),
							int.Parse(data_blob[3])
							));
					}
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
