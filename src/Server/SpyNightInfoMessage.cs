/*
 * Collects every byte after the type byte as the id of a spy result that the game shows as text, each
 * sent as id plus one. A type-only message yields an empty array.
 */
using System;

namespace Server
{
	public class SpyNightInfoMessage : BaseMessage
	{
		public readonly int[] SpyMessageIds;

		public SpyNightInfoMessage(byte[] data) : base(data)
		{
			try
			{
				SpyMessageIds = new int[data.Length - 1];
				for (int i = 1; i < data.Length; i++)
				{
					SpyMessageIds[i - 1] = data[i] - 1;
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
