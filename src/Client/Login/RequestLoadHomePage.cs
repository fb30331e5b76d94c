/*
 * Builds the homepage-load request. SerializeData writes the login type, the flags plus one and
 * the platform as single bytes, then the build id as UTF-8 digit text. It then writes the username
 * and the public-key-encrypted password, each preceded by a byte of value 30.
 */
using System.IO;
using System.Text;

namespace Client.Login
{
    public class RequestLoadHomePage : BaseMessage
    {
        public RequestLoadHomePage(string username, string password, LoginType loginType, byte flags, Platform platform,
            int buildId) : base(MessageType.RequestLoadHomepage)
        {
            this.username_ = username;
            this.password_ = password;
            this.flags_ = flags;
            this.buildId_ = buildId;
            this.platform_ = platform;
            this.loginType_ = loginType;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte) this.loginType_);
            // The flags are sent one higher, so flags 0 goes out as byte 1. Flags of 255 become
            // 256 and wrap to 0 in the byte cast.
            writer.Write((byte) (this.flags_ + 1));
            writer.Write((byte) this.platform_);
            writer.Write(Encoding.UTF8.GetBytes(this.buildId_.ToString()));

            writer.Write((byte) 30);
            writer.Write(Encoding.UTF8.GetBytes(this.username_));

            writer.Write((byte) 30);
            writer.Write(Encoding.UTF8.GetBytes(Crypto.PublicKeyEncrypt(this.password_)));
        }

        LoginType loginType_;
        string username_;
        string password_;
        int flags_;
        int buildId_;
        Platform platform_;
    }
}
