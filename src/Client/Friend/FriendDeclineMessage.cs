/*
 * Declines a friend request: the requester's account id as decimal UTF-8 text.
 */
using System.IO;
using System.Text;

namespace Client.Friend
{
    public class FriendDeclineMessage : BaseMessage
    {
        public int AccountId;

        public FriendDeclineMessage(int accountId) : base(MessageType.FriendDecline)
        {
            AccountId = accountId;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(AccountId.ToString()));
        }
    }
}
