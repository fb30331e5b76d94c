/*
 * Sends the ranked game mode as one byte, keeping only the low byte: mode 258 goes as 2.
 */
using System.IO;

namespace Client.Home
{
    public class RequestRankedGameMessage : BaseMessage
    {
        public int GameMode;

        public RequestRankedGameMessage(int mode) : base(MessageType.RequestRankedGame)
        {
            this.GameMode = mode;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)this.GameMode);
        }
    }

}
