// Stands in for the game server: builds server frames [id][payload][0] and reads client payloads.
using System;
using System.Collections.Generic;
using System.Text;
using SM = Server.MessageType;

namespace StandInServer
{
	/// <summary>
	/// One server frame being built: B writes a raw byte, B1 a value plus one (keeps 0 off the wire),
	/// Bool a GetBoolValue byte (1 false, 2 true), Txt UTF-8 text with no length.
	/// </summary>
	public class Out
	{
		public readonly SM Id;
		readonly List<byte> bytes_ = new List<byte>();

		public Out(SM id)
		{
			Id = id;
			bytes_.Add((byte)id);
		}

		public Out B(int value) { bytes_.Add((byte)value); return this; }
		public Out B1(int value) { bytes_.Add((byte)(value + 1)); return this; }
		public Out Bool(bool value) { bytes_.Add(value ? (byte)2 : (byte)1); return this; }
		public Out Txt(string text) { bytes_.AddRange(Encoding.UTF8.GetBytes(text ?? string.Empty)); return this; }

		public int PayloadLength { get { return bytes_.Count - 1; } }

		/// <summary>
		/// The frame with its closing zero; null when the payload holds a zero (it would end the frame early).
		/// </summary>
		public byte[] ToFrame()
		{
			for (int i = 1; i < bytes_.Count; i++)
			{
				if (bytes_[i] == 0) return null;
			}
			byte[] frame = new byte[bytes_.Count + 1];
			bytes_.CopyTo(frame);
			return frame;
		}
	}

	/// <summary>
	/// Reads the payload of a client frame (the bytes after the id, without the closing zero).
	/// </summary>
	public static class In
	{
		public static string Text(byte[] payload, int offset = 0)
		{
			if (payload == null || offset >= payload.Length) return string.Empty;
			return Encoding.UTF8.GetString(payload, offset, payload.Length - offset);
		}

		/// <summary>A B+1 byte at the offset, or -1 when the payload is too short.</summary>
		public static int B1(byte[] payload, int offset = 0)
		{
			return payload != null && payload.Length > offset ? payload[offset] - 1 : -1;
		}

		public static int Int(string text, int fallback = 0)
		{
			int value;
			return int.TryParse(text, out value) ? value : fallback;
		}
	}
}
