/*
 * Sends the hypnotist's chosen message: the choice plus one, as one byte.
 */
using System.IO;

namespace Client.Game
{
    public class HypnotistChoiceMessage : BaseMessage
    {
        public int Choice;

        public HypnotistChoiceMessage(int choice) : base(MessageType.HypnotistChoice)
        {
            Choice = choice;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Choice + 1));
        }
    }
}
