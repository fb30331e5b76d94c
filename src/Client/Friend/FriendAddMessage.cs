/*
 * Sends a friend request to a user: the name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class FriendAddMessage : BaseMessage
    {
        public string UserName;

        public FriendAddMessage(string userName) : base(MessageType.FriendAdd)
        {
            UserName = userName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(UserName));
        }
    }
}
