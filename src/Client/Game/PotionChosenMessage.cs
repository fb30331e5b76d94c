/*
 * Sends the chosen potion as one byte, the enum value cast down, between the id and the
 * terminator.
 */
using System.IO;

namespace Client.Game
{

    public class PotionChosenMessage : BaseMessage
    {
        public PotionMasterPotionType potion;

        public PotionChosenMessage(PotionMasterPotionType potionType) : base(MessageType.PotionChosen)
        {
            potion = potionType;

        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)potion);
        }
    }
}
