/*
 * Removes a friend: the account id and the user's name as UTF-8 text joined by a comma.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class FriendRemoveMessage : BaseMessage
    {
        public int AccountId;
        public string UserName;

        public FriendRemoveMessage(int accountId, string userName) : base(MessageType.FriendRemove)
        {
            AccountId = accountId;
            UserName = userName;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(AccountId + "," + UserName));
        }
    }
}
