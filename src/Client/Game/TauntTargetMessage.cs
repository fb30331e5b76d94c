/*
 * Plays a taunt at a player: the position, the taunt kind and the taunt id, each plus one as one
 * byte.
 */
using System.IO;

namespace Client.Game
{
    public class TauntTargetMessage : BaseMessage
    {
        public int Position;
        public int TauntType;
        public int TauntId;

        public TauntTargetMessage(int position, int tauntType, int tauntId) : base(MessageType.TauntTarget)
        {
            Position = position;
            TauntType = tauntType;
            TauntId = tauntId;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Position + 1));
            writer.Write((byte)(TauntType + 1));
            writer.Write((byte)(TauntId + 1));
        }
    }
}
