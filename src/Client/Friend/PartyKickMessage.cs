/*
 * Kicks a member out of the party: the name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class PartyKickMessage : BaseMessage
    {
        public string UserName;

        public PartyKickMessage(string userName) : base(MessageType.PartyKick)
        {
            UserName = userName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(UserName));
        }
    }
}
