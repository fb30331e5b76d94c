/*
 * Parses the friend list: records are separated by '*' and fields by ','. A message holding only
 * the type byte leaves friends empty. Otherwise each record gives a name, an account id, a status
 * taken from the code of the first character, and a mobile flag where "1" means false and any
 * other number means true.
 */
using System;
using System.Collections.Generic;

namespace Server
{
	/// <summary>
	/// Current friend list status server message.
	/// </summary>
	public class FriendListMessage : BaseMessage
	{
		public List<Friend> friends = new List<Friend>();

		/// <summary>
		/// Constructor that builds this message from raw message data.
		/// </summary>
		/// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
		public FriendListMessage(Byte[] data) : base (data)
		{
			try
			{
				if (data.Length > 1)
				{
					string[] listOfFriends = BytesToString(data, 1).Split('*');

					for (int i = 0; i < listOfFriends.Length; i++)
					{
						string[] friendData = listOfFriends[i].Split(',');

						Friend friend = new Friend(friendData[0],
							Int32.Parse(friendData[1]),
							(ActivityStatus) friendData[2][0],
                            Convert.ToBoolean(Int32.Parse(friendData[3]) - 1));

						friends.Add(friend);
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
