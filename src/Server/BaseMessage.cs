/*
 * Base of every message that the server sends. A frame is the type byte followed by the payload; the
 * 0 byte that ends it on the wire is not part of it. Subclasses read their fields from the frame in
 * a constructor that takes exactly the frame's bytes (TOSNetworkService builds them with Activator).
 */
using System;
using System.Text;

namespace Server
{
	public abstract class BaseMessage
	{
		public readonly int MessageType;
		public readonly byte[] RawData;

		public BaseMessage(byte[] data)
		{
			RawData = data;
			MessageType = data[0];
		}

		/// <summary>
		/// The UTF-8 text from offset to the end of the frame, or an empty string past its end.
		/// </summary>
		protected static string BytesToString(byte[] data, int offset)
		{
			if (data == null || offset >= data.Length)
				return string.Empty;
			return Encoding.UTF8.GetString(data, offset, data.Length - offset);
		}

		/// <summary>
		/// A flag byte: 1 is false and 2 is true, so that no flag is ever the 0 that ends a frame.
		/// </summary>
		protected static bool GetBoolValue(byte b)
		{
			return b > 1;
		}

		protected void ThrowNetworkMessageFormatException(Exception e)
		{
			throw new NetworkMessageParseException(string.Format("Cannot read message {0} ({1} bytes)", (Server.MessageType)MessageType, RawData.Length), e);
		}
	}
}
