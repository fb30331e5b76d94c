/*
 * Sends the game mode as one byte, keeping only the low byte: 258 becomes 2.
 */
using System.IO;

namespace Client.Home
{
    public class JoinGameMessage : BaseMessage
    {
        public int GameMode;

        public JoinGameMessage(int gameMode) : base(MessageType.JoinGame)
        {
            this.GameMode = gameMode;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)this.GameMode);
        }
    }

}
