/*
 * Builds the Facebook login request, laid out like RequestLoadHomePage: the login type, the flags
 * byte 2 (flags 1 plus one) and the platform as single bytes, the build id as UTF-8 digit text, then
 * the Facebook id and the auth token, each preceded by a byte of value 30.
 */
using System.IO;
using System.Text;

namespace Client.Login
{
    public class LoginFacebookMessage : BaseMessage
    {
        public LoginFacebookMessage(string facebookId, string facebookToken, LoginType loginType, Platform platform,
            int buildId) : base(MessageType.LoginFacebook)
        {
            facebookId_ = facebookId ?? string.Empty;
            facebookToken_ = facebookToken ?? string.Empty;
            loginType_ = loginType;
            platform_ = platform;
            buildId_ = buildId;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)loginType_);
            writer.Write((byte)2);
            writer.Write((byte)platform_);
            writer.Write(Encoding.UTF8.GetBytes(buildId_.ToString()));

            writer.Write((byte)30);
            writer.Write(Encoding.UTF8.GetBytes(facebookId_));

            writer.Write((byte)30);
            writer.Write(Encoding.UTF8.GetBytes(facebookToken_));
        }

        string facebookId_;
        string facebookToken_;
        LoginType loginType_;
        Platform platform_;
        int buildId_;
    }
}
