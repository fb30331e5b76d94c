/*
 * Reads a connection status code from the byte after the type byte, minus one. Only status 7
 * carries more: the text after the code is parsed into SuspensionTime. SuspensionTime stays 0 when
 * that text is empty or non-numeric, and for every other status.
 */
using System;
using UI;

namespace Server
{
	public class ConnectionStatusMessage : BaseMessage
	{
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public ConnectionStatusMessage(Byte[] data) : base(data)
		{
			try
			{
				//Convert the raw byte data segment to an integer
				Status = (Convert.ToInt32(data[1])) - 1;

				if (Status == 7)
				{
					string remainingTime = BytesToString(data, 2);

					if (!String.IsNullOrEmpty(remainingTime))
					{
						if (!Int32.TryParse(remainingTime, out SuspensionTime))
							SuspensionTime = 0;
					}
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public readonly int Status;
		public readonly int SuspensionTime;
	}
}
