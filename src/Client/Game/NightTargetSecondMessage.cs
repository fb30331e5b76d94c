/*
 * Chooses the night ability's second target: the position plus one, as one byte (position 29
 * cancels).
 */
using System.IO;

namespace Client.Game
{
    public class NightTargetSecondMessage : BaseMessage
    {
        public int Position;

        public NightTargetSecondMessage(int position) : base(MessageType.NightTargetSecond)
        {
            Position = position;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Position + 1));
        }
    }
}
