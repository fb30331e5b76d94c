/*
 * Votes to put a player on trial: the position plus one, as one byte. Sending the same position
 * again cancels the vote.
 */
using System.IO;

namespace Client.Game
{
    public class VoteTargetMessage : BaseMessage
    {
        public int Position;

        public VoteTargetMessage(int position) : base(MessageType.VoteTarget)
        {
            Position = position;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Position + 1));
        }
    }
}
