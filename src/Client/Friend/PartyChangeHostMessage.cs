/*
 * Makes a member the party's host: the name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class PartyChangeHostMessage : BaseMessage
    {
        public string UserName;

        public PartyChangeHostMessage(string userName) : base(MessageType.PartyChangeHost)
        {
            UserName = userName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(UserName));
        }
    }
}
