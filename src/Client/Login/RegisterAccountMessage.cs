/*
 * Builds the account-registration request. SerializeData writes four one-byte length prefixes, each
 * the UTF-8 byte count plus one (username, password, email, referral name), then the raw bytes of
 * those four strings and of the Steam auth ticket, which has no prefix: its length is whatever
 * follows the referral name, none for a web registration.
 */
using System.IO;
using System.Text;

namespace Client.Login
{
    public class RegisterAccountMessage : BaseMessage
    {
        public string Username;
        public string Password;
        public string Email;
        public string ReferFriendName;
        public string SteamAuthTicket;

        public RegisterAccountMessage(string username, string password, string email, string referFriendName)
            : this(username, password, email, referFriendName, string.Empty)
        {
        }

        public RegisterAccountMessage(string username, string password, string email, string referFriendName,
            string steamAuthTicket) : base(MessageType.RegisterAccount)
        {
            Username = username ?? string.Empty;
            Password = password ?? string.Empty;
            Email = email ?? string.Empty;
            ReferFriendName = referFriendName ?? string.Empty;
            SteamAuthTicket = steamAuthTicket ?? string.Empty;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            // Plus one keeps an empty field's prefix off zero; each field must stay within 254 bytes.
            writer.Write((byte)(Encoding.UTF8.GetByteCount(Username) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(Password) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(Email) + 1));
            writer.Write((byte)(Encoding.UTF8.GetByteCount(ReferFriendName) + 1));

            writer.Write(Encoding.UTF8.GetBytes(Username));
            writer.Write(Encoding.UTF8.GetBytes(Password));
            writer.Write(Encoding.UTF8.GetBytes(Email));
            writer.Write(Encoding.UTF8.GetBytes(ReferFriendName));
            writer.Write(Encoding.UTF8.GetBytes(SteamAuthTicket));
        }
    }
}
