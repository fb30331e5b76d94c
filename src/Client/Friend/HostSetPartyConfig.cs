/*
 * The party host picks the brand and game mode: each plus one as one byte.
 */
using System.IO;

namespace Client.Friend
{
    public class HostSetPartyConfig : BaseMessage
    {
        public int Brand;
        public int GameMode;

        public HostSetPartyConfig(int brand, int gameMode) : base(MessageType.HostSetPartyConfig)
        {
            Brand = brand;
            GameMode = gameMode;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write((byte)(Brand + 1));
            writer.Write((byte)(GameMode + 1));
        }
    }
}
