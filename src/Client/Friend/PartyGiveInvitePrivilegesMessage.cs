/*
 * Lets a member invite others to the party: the name as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class PartyGiveInvitePrivilegesMessage : BaseMessage
    {
        public string UserName;

        public PartyGiveInvitePrivilegesMessage(string userName) : base(MessageType.PartyGiveInvitePrivileges)
        {
            UserName = userName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(UserName));
        }
    }
}
