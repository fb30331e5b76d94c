/*
 * Builds the Steam account-creation request. The constructor stores five strings. SerializeData
 * writes four one-byte UTF-8 length prefixes (username, password, email, referral name), then the
 * raw bytes of all five strings in that order. The auth ticket has no prefix, so its length is
 * whatever follows the referral name.
 */
using System;
using System.Text;
using System.IO;

namespace Client.Login
{
    /// <summary>
    /// Message for creating an account over Steam.
    /// </summary>
    public class SteamCreateAccountMessage : BaseMessage
    {
        public string Username;
        public string Password;
        public string Email;
        public string ReferFriendName;
        public string SteamAuthTicket;

        /// <summary>
        /// Construct a create account message.
        /// </summary>
        /// <param name="username">Username to create the account with</param>
        /// <param name="password">Password to create the account with</param>
        /// <param name="email">Email to create the account with</param>
        public SteamCreateAccountMessage(string username, string password, string email,
            string referFriendName, string steamAuthTicket) : base(MessageType.SteamCreateAccount)
        {
            this.Username = username;
            this.Password = password;
            this.Email = email;
            this.ReferFriendName = referFriendName;
            this.SteamAuthTicket = steamAuthTicket;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Unlike the Facebook create-account message, these prefixes are plain byte counts
            // with no one added, so an empty field is written as 0. A count above 255 wraps in the
            // byte cast, so each field must stay at 255 bytes or fewer.
            writer.Write((Byte)Encoding.UTF8.GetByteCount(this.Username));
            writer.Write((Byte)Encoding.UTF8.GetByteCount(this.Password));
            writer.Write((Byte)Encoding.UTF8.GetByteCount(this.Email));
            writer.Write((Byte)Encoding.UTF8.GetByteCount(this.ReferFriendName));

            //take care of all this ugliness server side
            writer.Write(Encoding.UTF8.GetBytes(this.Username));
            writer.Write(Encoding.UTF8.GetBytes(this.Password));
            writer.Write(Encoding.UTF8.GetBytes(this.Email));
            writer.Write(Encoding.UTF8.GetBytes(this.ReferFriendName));
            writer.Write(Encoding.UTF8.GetBytes(this.SteamAuthTicket));

        }
    }

}
