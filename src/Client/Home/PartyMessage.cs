/*
 * Sends a chat line to the party as UTF-8 text with no length prefix.
 */
using System.IO;
using System.Text;

namespace Client.Home
{
    public class PartyMessage : BaseMessage
    {
        public string Text;

        public PartyMessage(string text) : base(MessageType.PartyMessage)
        {
            Text = text;
        }

        protected override void SerializeData(BinaryWriter writer)
        {
            writer.Write(Encoding.UTF8.GetBytes(Text));
        }
    }
}
