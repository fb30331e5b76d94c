/*
 * Sends the forged will as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Game
{
    public class SendForgedWillMessage : BaseMessage
    {
        public string Will;

        public SendForgedWillMessage(string will) : base(MessageType.SendForgedWill)
        {
            Will = will;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Will));
        }
    }
}
