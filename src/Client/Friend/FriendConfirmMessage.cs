/*
 * Accepts a friend request: the account id and the user's name as UTF-8 text joined by a comma.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class FriendConfirmMessage : BaseMessage
    {
        public int AccountId;
        public string UserName;

        public FriendConfirmMessage(int accountId, string userName) : base(MessageType.FriendConfirm)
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
