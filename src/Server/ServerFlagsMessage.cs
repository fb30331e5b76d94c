/*
 * Turns each byte after the type byte into one boolean flag and logs its index and value through
 * Unity's debug log.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	public class ServerFlagsMessage : BaseMessage
	{
		public List<bool> flags = new List<bool>();

		public ServerFlagsMessage(byte[] data) : base(data)
		{
			try
			{
                // Skip the message type
                for (int i = 1; i < data.Length; i++)
                {
                    int flag = data[i];
					UnityEngine.Debug.LogFormat("Server Flag {0} : {1}", i, flag);
					// Only values above 1 count as true, so 2 gives true and 1 or 0 give false;
					// log index 1 is flags[0].
					flags.Add(flag > 1);
                }
            }
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
