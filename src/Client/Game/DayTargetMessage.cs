/*
 * Chooses the day ability's target: the position plus one, as one byte (position 29 cancels).
 */
using System.IO;

namespace Client.Game
{
    public class DayTargetMessage : BaseMessage
    {
        public int Position;

        public DayTargetMessage(int position) : base(MessageType.DayTarget)
        {
            Position = position;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Position + 1));
        }
    }
}
