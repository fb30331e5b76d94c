/*
 * Sends a chat line to a friend as UTF-8 text: the friend's name, a '*', then the line.
 */
using System.IO;
using System.Text;

namespace Client.Global
{
    public class FriendMessage : BaseMessage
    {
        public string UserName;
        public string Message;

        public FriendMessage(string userName, string message) : base(MessageType.FriendMessage)
        {
            UserName = userName;
            Message = message;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(UserName + "*" + Message));
        }
    }
}
