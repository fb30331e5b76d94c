/*
 * Sends the pirate's duel choice: the attack plus one, as one byte.
 */
using System.IO;

namespace Client.Game
{
    public class PirateDuelSelectionMessage : BaseMessage
    {
        public int Attack;

        public PirateDuelSelectionMessage(int attack) : base(MessageType.PirateDuelSelection)
        {
            Attack = attack;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Attack + 1));
        }
    }
}
