/*
 * Invites a user to the party: the name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class PartyInviteMessage : BaseMessage
    {
        public string UserName;

        public PartyInviteMessage(string userName) : base(MessageType.PartyInvite)
        {
            UserName = userName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(UserName));
        }
    }
}
