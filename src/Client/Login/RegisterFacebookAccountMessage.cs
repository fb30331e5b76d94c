/*
 * Builds the registration request of a Facebook user. SerializeData writes five one-byte length
 * prefixes, each the UTF-8 byte count plus one (username, password, email, referral name, Facebook
 * id), then the raw bytes of those five strings and of the Facebook auth token, which has no
 * prefix: its length is whatever follows the Facebook id.
 */
using System.IO;
using System.Text;

namespace Client.Login
{
    public class RegisterFacebookAccountMessage : BaseMessage
    {
        public string Username;
        public string Password;
        public string Email;
        public string ReferFriendName;
        public string FacebookId;
        public string FacebookAuthToken;

        public RegisterFacebookAccountMessage(string username, string password, string email, string referFriendName,
            string facebookId, string facebookAuthToken) : base(MessageType.RegisterFacebookAccount)
        {
            Username = username ?? string.Empty;
            Password = password ?? string.Empty;
            Email = email ?? string.Empty;
            ReferFriendName = referFriendName ?? string.Empty;
            FacebookId = facebookId ?? string.Empty;
            FacebookAuthToken = facebookAuthToken ?? string.Empty;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Plus one keeps an empty field's prefix off zero; each field must stay within 254 bytes.
            writer.Write((byte)(Encoding.UTF8.GetByteCount(Username) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(Password) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(Email) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(ReferFriendName) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(FacebookId) + 1));

            writer.Write(Encoding.UTF8.GetBytes(Username));
            writer.Write(Encoding.UTF8.GetBytes(Password));
            writer.Write(Encoding.UTF8.GetBytes(Email));
            writer.Write(Encoding.UTF8.GetBytes(ReferFriendName));
            writer.Write(Encoding.UTF8.GetBytes(FacebookId));
            writer.Write(Encoding.UTF8.GetBytes(FacebookAuthToken));
        }
    }
}
