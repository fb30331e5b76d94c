/*
 * Reads the amnesiac's new role id from the byte after the type byte, which is sent one higher, so
 * byte 4 gives role 3. A missing byte is reported as a format error.
 */
using System;

namespace Server
{
	/// <summary>
	/// Amnesiac changed role message.
	/// </summary>
	public class AmnesiacChangedRoleMessage : BaseMessage
	{	
		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public AmnesiacChangedRoleMessage(Byte[] data) : base(data)
		{
			try
			{
				RoleId = Convert.ToInt32(data[1]) - 1;
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}

		public readonly int RoleId;
	}
}
