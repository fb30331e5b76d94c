/*
 * Chooses the night ability's target: the position plus one, as one byte (position 29 cancels).
 */
using System.IO;

namespace Client.Game
{
    public class NightTargetMessage : BaseMessage
    {
        public int Position;

        public NightTargetMessage(int position) : base(MessageType.NightTarget)
        {
            Position = position;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Position + 1));
        }
    }
}
