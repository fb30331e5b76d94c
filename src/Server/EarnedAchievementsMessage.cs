/*
 * Parses a comma-separated list of achievement ids written as decimal text, unlike the
 * single-achievement message, which uses a raw byte. The values are kept as sent. An empty or
 * non-numeric entry fails the whole list as a format error.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	/// <summary>
	/// Earned achievements message.
	/// </summary>
	public class EarnedAchievementsMessage : BaseMessage
	{
		public List<int> achievements = new List<int>();

		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public EarnedAchievementsMessage(Byte[] data) : base(data)
		{
			try
			{
				string[] allAchievements = BytesToString(data, 1).Split(',');

				for (int i = 0; i < allAchievements.Length; i++)
				{
					achievements.Add(Int32.Parse(allAchievements[i]));
				}
			}
			catch (Exception e)
			{
				ThrowNetworkMessageFormatException(e);
			}
		}
	}
}
