/*
 * Builds the Facebook account-creation request. The constructor only stores four strings.
 * SerializeData writes three one-byte length prefixes and then the raw UTF-8 bytes of all four
 * strings back to back.
 */
using System;
using System.Text;
using System.IO;

namespace Client.Login
{
    /// <summary>
    /// Message for creating an account via Facebook.
    /// </summary>
    public class FBCreateAccountMessage : BaseMessage
    {
        public string Username;
        public string Password;
        public string Email;
        public string ReferFriendName;

        /// <summary>
        /// Construct a create account message.
        /// </summary>
        /// <param name="username">Username to create the account with</param>
        /// <param name="password">Password to create the account with</param>
        /// <param name="email">Email to create the account with</param>
        public FBCreateAccountMessage(string username, string password, string email,
            string referFriendName) : base(MessageType.FBCreateAccount)
        {
            this.Username = username;
            this.Password = password;
            this.Email = email;
            this.ReferFriendName = referFriendName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Each prefix is the UTF-8 byte count plus one, so a 5-byte username is written as 6.
            // A count of 255 or more does not fit a byte once the one is added, so each field must
            // stay at 254 bytes or fewer.
            writer.Write((Byte)(Encoding.UTF8.GetByteCount(this.Username) + 1)); //add one so 0th byte isn't empty
            writer.Write((Byte)(Encoding.UTF8.GetByteCount(this.Password) + 1)); //add one so 0th byte isn't empty
            writer.Write((Byte)(Encoding.UTF8.GetByteCount(this.Email) + 1)); //add one so 0th byte isn't empty

            //take care of all this ugliness server side
            writer.Write(Encoding.UTF8.GetBytes(this.Username));
            writer.Write(Encoding.UTF8.GetBytes(this.Password));
            writer.Write(Encoding.UTF8.GetBytes(this.Email));
            // The referral name has no length prefix, so its length is whatever bytes follow the
            // email.
            writer.Write(Encoding.UTF8.GetBytes(this.ReferFriendName));
        }
    }
}
