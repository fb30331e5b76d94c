/*
 * Parses end-of-game party member statuses into UserState, keyed by position. After the type byte
 * the data is read in four-byte records. The first byte minus one is the position and the third
 * byte is the status. The second and fourth bytes are never read.
 */
using System;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// Message sent by the server containing a list of users and whether they have left or kicked
    /// </summary>
    public class AfterGameScreenUserInfoMessage : BaseMessage
    {
        /// <summary>
        /// Constructor that builds this message from raw network data.
        /// </summary>
        /// <param name="data">Raw message data to construct from</param>
        /// <exception cref="NetworkMessageParseException">Thrown if the message cannot be read</exception>
        public AfterGameScreenUserInfoMessage(byte[] data) : base(data)
        {
            try
            {
                int userState;
                int userIndex;
                //loop through bytes constructing into UserState dictionary
                for (int i = 1; i < data.Length; i += 4)
                {
                    // Bytes [type, 3, x, 2, y] give position 2 with status 2. A last record
                    // shorter than three bytes, or a repeated position, throws and is reported as
                    // a format error.
                    userIndex = (int)data[i] - 1;
                    userState = (int)data[i + 2];
                    UserState.Add(userIndex, (EndGamePartyMemberStatus)userState);
                }
            }
            catch (Exception e)
            {
                ThrowNetworkMessageFormatException(e);
            }
        }
        //dictionary of the users state with a key of their position
        public readonly Dictionary<int, EndGamePartyMemberStatus> UserState = new Dictionary<int, EndGamePartyMemberStatus>();             
    }
}
