/*
 * Asks whether a username is free: the name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Home
{
    public class CheckUsernameMessage : BaseMessage
    {
        public string Username;

        public CheckUsernameMessage(string username) : base(MessageType.CheckUsername)
        {
            Username = username;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Username));
        }
    }
}
