/*
 * Starts the party's game, sending the mode as one byte; only the low byte is kept.
 */
using System.IO;

namespace Client.Lobby
{
    public class PartyStartMessage : BaseMessage
    {
        public int GameMode;

        public PartyStartMessage(int gameMode) : base(MessageType.PartyStart)
        {
            this.GameMode = gameMode;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)this.GameMode);
        }
    }

}
