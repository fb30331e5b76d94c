/*
 * Asks to change the account's name: the new name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Home
{
    public class NameChangeMessage : BaseMessage
    {
        public string Username;

        public NameChangeMessage(string username) : base(MessageType.NameChange)
        {
            Username = username;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Username));
        }
    }
}
