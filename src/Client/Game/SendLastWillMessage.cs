/*
 * Sends the player's last will as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Game
{
    public class SendLastWillMessage : BaseMessage
    {
        public string Will;

        public SendLastWillMessage(string will) : base(MessageType.SendLastWill)
        {
            Will = will;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Will));
        }
    }
}
